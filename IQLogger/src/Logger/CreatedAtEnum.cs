/// <summary>
/// Defines the <see cref="IQLogger.Logger" />
/// </summary>
namespace IQLogger.Logger
{
    /// <summary>
    /// Defines the <see cref="CreatedAtEnum" />
    /// </summary>
    public enum CreatedAtEnum
    {
        /// <summary>
        /// Defines the Local
        /// </summary>
        Local,

        /// <summary>
        /// Defines the Hub
        /// </summary>
        Hub
    }
}
