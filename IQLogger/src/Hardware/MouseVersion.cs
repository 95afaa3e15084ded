namespace IQLogger.Hardware
{
    /// <summary>
    /// The MouseVersion enum.
    /// </summary>
    public enum MouseVersion
    {
        /// <summary>
        /// Prototype mouse
        /// </summary>
        Prototype,

        /// <summary>
        /// The version 1 mouse.
        /// </summary>
        V1,
    }
}
