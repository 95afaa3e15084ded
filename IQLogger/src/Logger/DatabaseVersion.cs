namespace IQLogger.Logger
{
    /// <summary>
    /// One stored record per stamp; a new one holds the version this program's database has, the
    /// last step DatabaseMigration knows.
    /// </summary>
    public class DatabaseVersion
    {
        public const double Current = 4;

        public int Id { get; set; }

        public double DbVersion { get; set; } = Current;
    }
}
