using LiteDB;

namespace IQLogger.Logger
{
    /// <summary>
    /// Defines the <see cref="ILoggerDatabase" />
    /// </summary>
    public interface ILoggerDatabase
    {
        /// <summary>
        /// The Revert
        /// </summary>
        /// <param name="version">The version<see cref="int"/></param>
        void Revert(int version);

        /// <summary>
        /// The Backup
        /// </summary>
        /// <param name="version">The version<see cref="int"/></param>
        void Backup(int version);

        /// <summary>
        /// The SetDbVersion
        /// </summary>
        void SetDbVersion();

        /// <summary>
        /// The GetDbVersion
        /// </summary>
        /// <returns>The <see cref="double"/></returns>
        double GetDbVersion();

        /// <summary>
        /// The GetSchemalessCollection
        /// </summary>
        /// <param name="name">The name<see cref="string"/></param>
        LiteCollection<BsonDocument> GetSchemalessCollection(string name);

        /// <summary>
        /// Gets the Credentials
        /// </summary>
        LiteCollection<Credentials> Credentials { get; }

        /// <summary>
        /// Gets the DatabaseVersion
        /// </summary>
        LiteCollection<DatabaseVersion> DatabaseVersion { get; }

        /// <summary>
        /// Gets the Projects
        /// </summary>
        LiteCollection<Project> Projects { get; }

        /// <summary>
        /// Gets the Drillholes
        /// </summary>
        LiteCollection<Drillhole> Drillholes { get; }

        /// <summary>
        /// Gets the LoggerRecords
        /// </summary>
        LiteCollection<LoggerRecord> LoggerRecords { get; }

        /// <summary>
        /// The InsertProject
        /// </summary>
        /// <param name="project">The project<see cref="Project"/></param>
        /// <returns>The <see cref="BsonValue"/></returns>
        BsonValue InsertProject(Project project);

        /// <summary>
        /// The InsertDrillhole
        /// </summary>
        /// <param name="drillhole">The drillhole<see cref="Drillhole"/></param>
        /// <returns>The <see cref="BsonValue"/></returns>
        BsonValue InsertDrillhole(Drillhole drillhole);

        /// <summary>
        /// The InsertLoggerRecord
        /// </summary>
        /// <param name="loggerRecord">The loggerRecord<see cref="LoggerRecord"/></param>
        /// <returns>The <see cref="BsonValue"/></returns>
        BsonValue InsertLoggerRecord(LoggerRecord loggerRecord);

        /// <summary>
        /// The UpdateProject
        /// </summary>
        /// <param name="project">The project<see cref="Project"/></param>
        /// <returns>The <see cref="bool"/></returns>
        bool UpdateProject(Project project);

        /// <summary>
        /// The UpdateDrillhole
        /// </summary>
        /// <param name="drillhole">The drillhole<see cref="Drillhole"/></param>
        /// <returns>The <see cref="bool"/></returns>
        bool UpdateDrillhole(Drillhole drillhole);

        /// <summary>
        /// The UpdateLoggerRecord
        /// </summary>
        /// <param name="loggerRecord">The loggerRecord<see cref="LoggerRecord"/></param>
        /// <returns>The <see cref="bool"/></returns>
        bool UpdateLoggerRecord(LoggerRecord loggerRecord);

        /// <summary>
        /// The DeleteProject
        /// </summary>
        /// <param name="project">The project<see cref="Project"/></param>
        /// <returns>The <see cref="bool"/></returns>
        bool DeleteProject(Project project);

        /// <summary>
        /// The DeleteDrillhole
        /// </summary>
        /// <param name="drillhole">The drillhole<see cref="Drillhole"/></param>
        /// <returns>The <see cref="bool"/></returns>
        bool DeleteDrillhole(Drillhole drillhole);

        /// <summary>
        /// The DeleteDrillholes
        /// </summary>
        /// <param name="project">The project<see cref="Project"/></param>
        /// <returns>The <see cref="bool"/></returns>
        bool DeleteDrillholes(Project project);

        /// <summary>
        /// The DeleteLoggerRecords
        /// </summary>
        /// <param name="project">The project<see cref="Project"/></param>
        /// <returns>The <see cref="bool"/></returns>
        bool DeleteLoggerRecords(Project project);

        /// <summary>
        /// The DeleteLoggerRecord
        /// </summary>
        /// <param name="loggerRecord">The loggerRecord<see cref="LoggerRecord"/></param>
        /// <returns>The <see cref="bool"/></returns>
        bool DeleteLoggerRecord(LoggerRecord loggerRecord);

        /// <summary>
        /// The DeleteLoggerRecords
        /// </summary>
        /// <param name="drillhole">The drillhole<see cref="Drillhole"/></param>
        /// <returns>The <see cref="bool"/></returns>
        bool DeleteLoggerRecords(Drillhole drillhole);
    }
}
