/*
 * Three choices for what a support enquiry attaches.
 */
namespace IQLogger.Logger
{
    public enum SupportEnquiryAttach
    {
        Database,
        LogFile,
        Both
    }
}
