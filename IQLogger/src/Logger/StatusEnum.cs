namespace IQLogger.Logger
{
    /// <summary>
    /// Defines the <see cref="StatusEnum" />
    /// </summary>
    public enum StatusEnum
    {
        /// <summary>
        /// Defines the Inactive
        /// </summary>
        Inactive,

        /// <summary>
        /// Defines the Active
        /// </summary>
        Active
    }
}
