namespace IQLogger.Integration
{
    /// <summary>
    /// Defines the <see cref="DataType" />
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// Defines the Project
        /// </summary>
        Project,
        /// <summary>
        /// Defines the Drillhole
        /// </summary>
        Drillhole,
        /// <summary>
        /// Defines the LoggerRecord
        /// </summary>
        LoggerRecord
    }
}
