/*
 * Wraps a LiteDB file in the app data folder and exposes its typed collections. Each successful
 * insert, update and delete of projects, drillholes and logger records is mirrored to an
 * integration writer resolved from the service provider. The constructor either adopts a supplied
 * database or prepares the folder, runs the LiteDb upgrade step and opens the file, deleting the
 * journal and retrying once if opening fails. It then reads the stored version or seeds one.
 * Backup and Revert copy the database file to and from a per-version folder.
 */
using IQLogger.Integration;
using IQLogger.Utilities;
using LiteDB;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.IO;
using IQLogger.LiteDbUpgrades;

namespace IQLogger.Logger
{
    public class LoggerDatabase : ILoggerDatabase, IDisposable
    {
        /// <summary>
        /// Static, so Backup and Revert can use the same location as the constructor's open call.
        /// </summary>
        public static readonly string FilePath = Path.Combine(AppPath.AppData, "database.db");
        public static readonly string JournalPath = Path.Combine(AppPath.AppData, "database-journal.db");
        readonly LiteDatabase db;
        private readonly IServiceProvider ServiceProvider;
        private bool _disposed;

        /// <summary>
        /// A non-null database is adopted as is and the method returns early, skipping folder
        /// creation, the upgrade step and version seeding.
        /// </summary>
        public LoggerDatabase(LiteDatabase db, IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;

            if (db != null)
            {
                this.db = db;
                return;
            }

            // A failure here is only logged; the open below may then fail and fall through to the
            // journal retry.
            if(!Directory.Exists(AppPath.AppData))
            {
                try
                {
                    Directory.CreateDirectory(AppPath.AppData);
                }
                catch(Exception ex)
                {
                    LoggingUtil.LogDebug($"Failed to create database in location: {AppPath.AppData} with error:  {ex}");
                }
            }

            try
            {
                // The upgrade step runs before this class opens the file; its exceptions are
                // logged and opening proceeds regardless.
                LiteDb.Upgrade();
            }
            catch(Exception ex)
            {
                LoggingUtil.LogError($"Error when upgrading LiteDb : {ex}");
            }
            
            try
            {
                this.db = openLiteDb();
            }
            catch(Exception ex)
            {
                LoggingUtil.LogDebug($"Failed to open database in location: {FilePath} with error: {ex}");
            }
            
            // The db field is still null only if the first open threw; after the journal is
            // removed the second open is not wrapped, so a repeated failure escapes the
            // constructor.
            if (this.db == null)
            {
                if (File.Exists(JournalPath))
                {
                    LoggingUtil.LogDebug($"Database journal exists in location: {JournalPath} attempt to delete");
                    File.Delete(JournalPath);
                }

                // Try again
                this.db = openLiteDb();
            }

            // If the version collection exists, the stored version is read; otherwise a default
            // version document is inserted.
            if (this.db.CollectionExists("DatabaseVersion"))
            {
                GetDbVersion();
            }
            else
            {
                SetDbVersion();
            }
        }

        /// <summary>
        /// Opens a new LiteDatabase instance
        /// </summary>
        private LiteDatabase openLiteDb() => new LiteDatabase($"filename={FilePath};upgrade=true");

        /// <summary>
        /// Each access calls GetCollection again and casts the result to the concrete
        /// LiteCollection type.
        /// </summary>
        public LiteCollection<Preferences> Preferences { get { return (LiteCollection<Preferences>)db.GetCollection<Preferences>("preferences"); } }

        public LiteCollection<Credentials> Credentials { get { return (LiteCollection<Credentials>)db.GetCollection<Credentials>("credentials"); } } 

        public LiteCollection<DatabaseVersion> DatabaseVersion { get { return (LiteCollection<DatabaseVersion>)db.GetCollection<DatabaseVersion>("databaseversion"); } }

        public LiteCollection<Project> Projects { get { return (LiteCollection<Project>)db.GetCollection<Project>("projects"); } }

        public LiteCollection<Drillhole> Drillholes { get { return (LiteCollection<Drillhole>)db.GetCollection<Drillhole>("drillholes"); } }

        public LiteCollection<LoggerRecord> LoggerRecords { get { return (LiteCollection<LoggerRecord>)db.GetCollection<LoggerRecord>("loggerRecords"); } }

        /// <summary>
        /// The writer is looked up on every call; if none is registered, GetService yields null and
        /// the ?. skips mirroring. The local result is returned either way.
        /// </summary>
        public bool UpdateProject(Project project)
        {
            var updateProject = Projects.Update(project);
            if (updateProject)
            {
                var integrationWriter = (IIntegrationWriter)ServiceProvider.GetService(typeof(IIntegrationWriter));
                integrationWriter?.UpdateProjectRecord(project);
            }

            return updateProject;
        }

        public bool UpdateDrillhole(Drillhole drillhole)
        {
            var updateDrillhole = Drillholes.Update(drillhole);
            if (updateDrillhole)
            {
                var integrationWriter = (IIntegrationWriter)ServiceProvider.GetService(typeof(IIntegrationWriter));
                integrationWriter?.UpdateDrillholeRecord(drillhole);
            }

            return updateDrillhole;
        }

        public bool UpdateLoggerRecord(LoggerRecord loggerRecord)
        {
            var updateLoggerRecord = LoggerRecords.Update(loggerRecord);
            if (updateLoggerRecord)
            {
                var integrationWriter = (IIntegrationWriter)ServiceProvider.GetService(typeof(IIntegrationWriter));
                integrationWriter?.UpdateLoggerRecord(loggerRecord);
            }

            return updateLoggerRecord;
        }

        /// <summary>
        /// Insert returns the new document id; only a non-null id triggers the integration create
        /// call.
        /// </summary>
        public BsonValue InsertProject(Project project)
        {
            var insertProject = Projects.Insert(project);
            if (insertProject != null)
            {
                var integrationWriter = (IIntegrationWriter)ServiceProvider.GetService(typeof(IIntegrationWriter));
                integrationWriter?.CreateProjectRecord(project);
            }


            return insertProject;
        }

        public BsonValue InsertDrillhole(Drillhole drillhole)
        {
            var insertDrillhole = Drillholes.Insert(drillhole);
            if (insertDrillhole != null)
            {
                var integrationWriter = (IIntegrationWriter)ServiceProvider.GetService(typeof(IIntegrationWriter));
                integrationWriter?.CreateDrillholeRecord(drillhole);
            }

            return insertDrillhole;
        }

        public BsonValue InsertLoggerRecord(LoggerRecord loggerRecord)
        {
            var insertLoggerRecord = LoggerRecords.Insert(loggerRecord);
            if (insertLoggerRecord != null)
            {
                var integrationWriter = (IIntegrationWriter)ServiceProvider.GetService(typeof(IIntegrationWriter));
                integrationWriter?.CreateLoggerRecord(loggerRecord);
            }

            return insertLoggerRecord;
        }

        /// <summary>
        /// Deletes by the object's Id, so an instance whose other fields are stale still removes
        /// the stored document and passes that instance to the writer.
        /// </summary>
        public bool DeleteProject(Project project)
        {
            var deleteProject = Projects.Delete(project.Id);
            if (deleteProject)
            {
                var integrationWriter = (IIntegrationWriter)ServiceProvider.GetService(typeof(IIntegrationWriter));
                integrationWriter?.DeleteProjectRecord(project);
            }

            return deleteProject;
        }

        public bool DeleteDrillhole(Drillhole drillhole)
        {
            var deleteDrillhole = Drillholes.Delete(drillhole.Id);
            if (deleteDrillhole)
            {
                var integrationWriter = (IIntegrationWriter)ServiceProvider.GetService(typeof(IIntegrationWriter));
                integrationWriter?.DeleteDrillholeRecord(drillhole);
            }

            return deleteDrillhole;
        }

        /// <summary>
        /// Int32.MaxValue lifts the result cap so every drillhole of the project is matched.
        /// Because &amp;= always evaluates its right side, every drillhole is attempted. For
        /// example, results true, false, true return false with all three attempted.
        /// </summary>
        public bool DeleteDrillholes(Project project)
        {
            var collection = Drillholes.Find(x => x.Project.Id == project.Id, limit: Int32.MaxValue);
            var success = true;
            foreach (var item in collection)
            {
                success &= DeleteDrillhole(item);
            }
            return success;
        }
        /// <summary>
        /// Walks the project's drillholes and removes each one's logger records through the
        /// drillhole overload; the drillholes themselves are left in place.
        /// </summary>
        public bool DeleteLoggerRecords(Project project)
        {
            var collection = Drillholes.Find(x => x.Project.Id == project.Id, limit: Int32.MaxValue);
            var success = true;
            foreach (var item in collection)
            {
                success &= DeleteLoggerRecords(item);
            }
            return success;
        }

        /// <summary>
        /// Each record goes through DeleteLoggerRecord so every removal is also reported to the
        /// integration writer.
        /// </summary>
        public bool DeleteLoggerRecords(Drillhole drillhole)
        {
            var collection = LoggerRecords.Find(x => x.Drillhole.Id == drillhole.Id, limit: Int32.MaxValue);
            var success = true;
            foreach (var item in collection)
            {
                success &= DeleteLoggerRecord(item);
            }
            return success;
        }

        public bool DeleteLoggerRecord(LoggerRecord loggerRecord)
        {
            var deleteLoggerRecord = LoggerRecords.Delete(loggerRecord.Id);
            if (deleteLoggerRecord)
            {
                var integrationWriter = (IIntegrationWriter)ServiceProvider.GetService(typeof(IIntegrationWriter));
                integrationWriter?.DeleteLoggerRecord(loggerRecord);
            }

            return deleteLoggerRecord;

        }

        /// <summary>
        /// Inserts a default-constructed DatabaseVersion, so the stored value is whatever that type
        /// initialises DbVersion to.
        /// </summary>
        public void SetDbVersion()
        {
            DatabaseVersion version = new DatabaseVersion();
            DatabaseVersion.Insert(version);
        }

        /// <summary>
        /// The highest DbVersion wins when several documents exist; an empty collection falls back
        /// to a fresh default instance rather than null.
        /// </summary>
        public double GetDbVersion()
        {
            DatabaseVersion version = DatabaseVersion.FindAll().OrderByDescending(x => x.DbVersion).FirstOrDefault() ?? new DatabaseVersion();
            return version.DbVersion;
        }

        /// <summary>
        /// Gives untyped BsonDocument access to any collection by name.
        /// </summary>
        public LiteCollection<BsonDocument> GetSchemalessCollection(string name)
        {
            return (LiteCollection<BsonDocument>)db.GetCollection(name);
        }

        #region Dispose Methods

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        ~LoggerDatabase()
        {
            Dispose(disposing: false);
        }

        /// <summary>
        /// When called from the finalizer (disposing false), the LiteDatabase is not touched; the
        /// _disposed flag makes repeated calls no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    db.Dispose();
                }

                _disposed = true;
            }
        }

        #endregion

        /// <summary>
        /// For version 3 the copy lands in AppData\Version3Backup\database.db, replacing any
        /// earlier backup for that same version.
        /// </summary>
        public void Backup(int version)
        {
            var tempName = $"{AppPath.AppData}\\Version{version}Backup";
            Directory.CreateDirectory(tempName);
            var backupPath = Path.Combine(tempName, "database.db");
            File.Copy(LoggerDatabase.FilePath, backupPath, overwrite: true);
        }
        
        /// <summary>
        /// The failure notice is shown first in every case; the file is restored and the second
        /// notice shown only when the backup file for that version exists, otherwise nothing is
        /// copied.
        /// </summary>
        public void Revert(int version)
        {
            System.Windows.MessageBox.Show("An attempt to upgrade your database failed. You may experience problems when using the IQ-Logger Application. Please contact Velvalio for assistance");
            var backupPath = Path.Combine($"{AppPath.AppData}\\Version{version}Backup", "database.db");
            if (Directory.Exists($"{AppPath.AppData}\\Version{version}Backup") && File.Exists($"{AppPath.AppData}\\Version{version}Backup\\database.db"))
            {
                File.Copy(backupPath, LoggerDatabase.FilePath, overwrite: true);
                LoggingUtil.LogInfo("Reverted Database successfully");

                System.Windows.MessageBox.Show("Your database has been reverted. However, you will continue to experience issues if you attempt to use it with this version of software. Please uninstall this version, and reinstall the previous version.");

            }
        }
    }
}
