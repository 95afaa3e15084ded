namespace IQLogger.Export
{
    /// <summary>
    /// Defines the <see cref="InitialQuaternionMap" />
    /// </summary>
    public sealed class InitialQuaternionMap : QuaternionMap
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InitialQuaternionMap"/> class.
        /// </summary>
        public InitialQuaternionMap() : base("InitialQuaternion")
        {
        }
    }
}
