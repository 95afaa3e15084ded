namespace IQLogger.EventHub
{
    /// <summary>
    /// Defines the <see cref="Events" />
    /// </summary>
    public enum Events
    {
        /// <summary>
        /// Defines the LoggerSyncMessage EventHub
        /// </summary>
        EVENT_LOGGER_SYNC_MESSAGE,

        /// <summary>
        /// Defines the LoggerSyncProgress EventHub
        /// </summary>
        EVENT_LOGGER_SYNC_PROGRESS,

        /// <summary>
        /// Defines the LoggerSyncNewProject EventHub
        /// </summary>
        EVENT_LOGGER_NEW_PROJECT
    }
}
