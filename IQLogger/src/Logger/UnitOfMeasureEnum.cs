namespace IQLogger.Logger
{
    /// <summary>
    /// Defines the <see cref="UnitOfMeasureEnum" />
    /// </summary>
    public enum UnitOfMeasureEnum
    {
        /// <summary>
        /// Defines the Metres
        /// </summary>
        Metres,

        /// <summary>
        /// Defines the Feet
        /// </summary>
        Feet
    }
}
