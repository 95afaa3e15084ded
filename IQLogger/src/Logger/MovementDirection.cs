 namespace IQLogger.Logger
{
    /// <summary>
    /// Defines the <see cref="MovementDirection" />
    /// </summary>
    public enum MovementDirection
    {
        /// <summary>
        /// Defines the UpDip
        /// </summary>
        UpDip,

        /// <summary>
        /// Defines the DownDip
        /// </summary>
        DownDip,

        /// <summary>
        /// Defines the Unknown
        /// </summary>
        Unknown
    }
}
