namespace IQLogger.Logger
{
    /// <summary>
    /// Defines the <see cref="SyncStatusEnum" />
    /// </summary>
    public enum SyncStatusEnum
    {
        /// <summary>
        /// Defines the UnSynced
        /// </summary>
        UnSynced,

        /// <summary>
        /// Defines the Synced
        /// </summary>
        Synced
    }
}
