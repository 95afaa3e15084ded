namespace IQLogger.Logger
{
    /// <summary>
    /// The stored preferences; nothing reads one yet beyond its collection.
    /// </summary>
    public class Preferences
    {
        public int Id { get; set; }
    }
}
