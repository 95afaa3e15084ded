namespace IQLogger.Logger
{
    /// <summary>
    /// The hub user; the password is kept protected with ProtectUtil, never in plain text.
    /// </summary>
    public class Credentials
    {
        public int Id { get; set; }

        public string HubUsername { get; set; }

        public string ProtectedPassword { get; set; }
    }
}
