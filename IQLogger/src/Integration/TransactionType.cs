namespace IQLogger.Integration
{
    /// <summary>
    /// Defines the <see cref="TransactionType" />
    /// </summary>
    public enum TransactionType
    {
        /// <summary>
        /// Defines the Create
        /// </summary>
        Create,
        /// <summary>
        /// Defines the Update
        /// </summary>
        Update,
        /// <summary>
        /// Defines the Delete
        /// </summary>
        Delete
    }
}
