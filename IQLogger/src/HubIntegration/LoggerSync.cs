/*
 * Runs a two-way sync between the local logger database and the hub. Sync first checks the
 * connection data. It then gathers the unsynced records of active projects and drillholes and
 * posts them in batches. Only after that does it download remote projects, matching them to local
 * projects and drillholes by name to update or insert them, and the readings of an updated
 * drillhole are recalculated against its new dip and azimuth. Progress text and a percentage go
 * out through EventHub: 0 on connect, up to 70 while uploading, 100 at the end.
 */
using IQLogger.EventHub;
using IQLogger.Extensions;
using IQLogger.Logger;
using IQLogger.Properties;
using IQLogger.Utilities;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IQLogger.HubIntegration.Factories;
using System.Security.Authentication;
using IQLogger.HubIntegration.Interfaces;

namespace IQLogger.HubIntegration
{
    public class LoggerSync : ILoggerSync
    {
        private readonly ILoggerDatabase database;
        private readonly IHubClient hubClient;

        /// <summary>
        /// Upload progress spans 0 to 70; 100 is sent once the download step ends.
        /// </summary>
        private const int ProgressBarUploadStart = 0, ProgressBarUploadEnd = 70, ProgressBarEnd = 100;

        #region Public methods

        public LoggerSync(ILoggerDatabase database, IHubClient hubClient)
        {
            this.database = database;
            this.hubClient = hubClient;
        }

        public async Task Sync(HubConnectionData hubConnectionData)
        {
            // Only a null HubURL fails this check, and it throws before any event or database
            // work.
            if (AreConnectionDetailsInvalid(hubConnectionData))
            {

                LoggingUtil.LogError("One or more parameters required for Syncing was found to be null, Sync was aborted.");
                throw new InvalidUserNamePasswordException();
            }

            NotifySubscribers("Connecting to IMDEXHUB-IQ", ProgressBarUploadStart);


            // Any record with a negative depth throws here, so nothing is posted or downloaded.
            var loggerRecordsToPush = GetLocalRecordsToPush();

            if (loggerRecordsToPush.Any())
            {
                // A failed batch throws out of Sync, so the download below does not run.
                await Push(hubConnectionData, loggerRecordsToPush);
                NotifySubscribers("Downloading projects and drillholes", ProgressBarUploadEnd);
            }
            // The download runs even when nothing was pushed; a null or empty result only reports
            // that no data came.
            IList<RemoteProject> remoteProjects = await hubClient.Get(hubConnectionData);

            if (remoteProjects != null && remoteProjects.Any())
            {
                UpdateDatabaseWithRemoteProjects(remoteProjects);
                NotifySubscribers("Project(s) Sucessfully Synced to IMDEXHUB-IQ", ProgressBarEnd);
            }
            else
            {
                NotifySubscribers("No Data recieved from IMDEXHUB-IQ", ProgressBarEnd);
            }
        }

        #endregion Public methods

        #region Validation

        /// <summary>
        /// Walks the active projects, then their active drillholes, and collects each drillhole's
        /// records that are not yet synced. Records are matched by project name and drillhole name,
        /// not by Id.
        /// </summary>
        private IList<LoggerRecord> GetLocalRecordsToPush()
        {
            var loggerRecordsToReturn = new List<LoggerRecord>();

            var localProjects = database.Projects.FindAll();

            foreach (var project in localProjects)
            {
                if (!IsSyncable(project))
                {
                    continue;
                }

                var localDrillholesForProject = database.Drillholes.Find(x => x.Project.Id == project.Id);

                foreach (var drillhole in localDrillholesForProject)
                {
                    if (!IsSyncable(drillhole))
                    {
                        continue;
                    }

                    // ToList materialises the query, so the above-ground check and AddRange see
                    // the same records.
                    var loggerRecordsForDrillHole = database.LoggerRecords.Find(x => x.Drillhole.Project.Name == drillhole.Project.Name &&
                                                                                     x.Drillhole.Name == drillhole.Name &&
                                                                                    !x.IsSynced).ToList();
                    CheckForAboveGroundRecords(loggerRecordsForDrillHole);
                    loggerRecordsToReturn.AddRange(loggerRecordsForDrillHole);
                }
            }
            return loggerRecordsToReturn;
        }

        private static bool AreConnectionDetailsInvalid(HubConnectionData hubConnectionData)
        {
            return hubConnectionData.HubURL == null;
        }

        private static bool IsSyncable(BaseEntity entity)
        {
            return entity.Status == StatusEnum.Active;
        }

        /// <summary>
        /// A record without an OrientationFeature compares as not below zero and passes; the first
        /// negative depth throws AboveGroundException naming the drillhole.
        /// </summary>
        private static void CheckForAboveGroundRecords(IEnumerable<LoggerRecord> records)
        {
            foreach (var record in records)
            {
                if (record.OrientationFeature?.Depth < 0)
                {
                    throw new AboveGroundException($"Drillhole {record.Drillhole.Name} has a negative depth");
                }
            }
        }
        #endregion Validation

        #region Pull

        /// <summary>
        /// Projects match by Name. An existing one gets its lists refreshed and saved; a new one is
        /// built, inserted and announced with EVENT_LOGGER_NEW_PROJECT. In both cases its
        /// drillholes are merged afterwards, against the stored project.
        /// </summary>
        private void UpdateDatabaseWithRemoteProjects(IEnumerable<RemoteProject> remoteProjects)
        {
            foreach (RemoteProject remoteProject in remoteProjects)
            {//iterate thru entire response, storing each project
                //This is not the most beautiful algorithem, but very readable, maintainable
                var localProject = database.Projects.FindOne(x => x.Name == remoteProject.Project);

                if (localProject != null)
                {
                    ProjectFactory.UpdateLists(localProject, remoteProject);
                    database.UpdateProject(localProject);
                }
                else
                {
                    localProject = ProjectFactory.CreateProject(remoteProject);
                    database.InsertProject(localProject);

                    EventHub.EventHub.Instance.Publish(Events.EVENT_LOGGER_NEW_PROJECT, localProject);
                }

                UpdateLocalProjectWithRemoteDrillholes(localProject, remoteProject);
            }
        }

        /// <summary>
        /// A null Drillholes list leaves the project's drillholes untouched. Local drillholes match
        /// on project name and DrillholeID.
        /// </summary>
        private void UpdateLocalProjectWithRemoteDrillholes(Project localProject, RemoteProject remoteProject)
        {
            if (remoteProject.Drillholes == null)
            {
                return;
            }

            foreach (RemoteDrillhole remoteDrillhole in remoteProject.Drillholes)
            {
                var localDrillhole = database.Drillholes.FindOne(x => x.Project.Name == remoteProject.Project && x.Name == remoteDrillhole.DrillholeID);

                if (localDrillhole != null)
                {//found local drillhole, update it's properties where necessary.
                    localDrillhole = UpdateDrillhole(localDrillhole, remoteDrillhole);
                    // Readings are recalculated after UpdateDrillhole so they use the new Dip and
                    // TrueNorthAzimuth.
                    UpdateLocalReadingsForNewDrillholeValues(localDrillhole);
                    database.UpdateDrillhole(localDrillhole);
                }
                else
                {//this drillhole does not exist on the local database
                    Drillhole newDrillhole = DrillholeFactory.CreateDrillhole(localProject, remoteDrillhole);
                    database.InsertDrillhole(newDrillhole);
                    // The project is saved once per new drillhole, so NumOfDrillholes in the
                    // database follows each insert.
                    localProject.NumOfDrillholes++;
                    database.UpdateProject(localProject);
                }
            }
        }

        /// <summary>
        /// Recalculates every record of the drillhole, synced or not, and saves each one.
        /// </summary>
        private void UpdateLocalReadingsForNewDrillholeValues(Drillhole drillhole)
        {
            var loggerRecords = database.LoggerRecords.Find(x => x.Drillhole.Project.Name == drillhole.Project.Name &&
                                                                 x.Drillhole.Name == drillhole.Name);
            foreach(var loggerRecord in loggerRecords)
            {
                loggerRecord.Recalculate(drillhole.Dip, drillhole.TrueNorthAzimuth);
                database.UpdateLoggerRecord(loggerRecord);
            }
        }

        /// <summary>
        /// Overwrites the plan angles and hole type from the hub and marks the drillhole as
        /// hub-created and synced. Depth, CoreDiameter and Status keep their local values.
        /// </summary>
        private Drillhole UpdateDrillhole(Drillhole localDrillhole, RemoteDrillhole remoteDrillhole)
        {
            localDrillhole.Created = CreatedAtEnum.Hub;
            localDrillhole.SyncStatus = SyncStatusEnum.Synced;
            localDrillhole.Dip = remoteDrillhole.PlannedDip.ParseToDoubleInvariantOfCulture();
            localDrillhole.TrueNorthAzimuth = remoteDrillhole.PlannedTnAzimuth.ParseToDoubleInvariantOfCulture();
            localDrillhole.MagneticAzimuth = remoteDrillhole.PlannedMagneticAzimuth.ParseToDoubleInvariantOfCulture();
            localDrillhole.MineGridAzimuth = remoteDrillhole.PlannedMineAzimuth.ParseToDoubleInvariantOfCulture();

            if (remoteDrillhole.HoleType != "")
            {
                // Ignores case; an unknown hole type throws, leaving the fields set above changed
                // only on the in-memory drillhole.
                localDrillhole.CoreType.DrillholeType = (DrillholeType)Enum.Parse(typeof(DrillholeType), remoteDrillhole.HoleType, true);
            }
            else
            {
                localDrillhole.CoreType.DrillholeType = DrillholeType.BQ;
            }

            // Dip and azimuth are parsed again from the remote strings, which gives the same
            // values as the fields set above.
            localDrillhole.OrientationDrillhole = new OrientationDrillhole(remoteDrillhole.PlannedDip.ParseToDoubleInvariantOfCulture(),
                remoteDrillhole.PlannedTnAzimuth.ParseToDoubleInvariantOfCulture());

            return localDrillhole;
        }

        #endregion Pull

        #region Push

        /// <summary>
        /// Posts in batches of MaximumRecordBatchSizeToPost, marking each batch synced only after
        /// the hub accepts it, so a failed or refused post leaves that batch and later ones
        /// unsynced.
        /// </summary>
        private async Task Push(HubConnectionData hubConnectionData, IList<LoggerRecord> records)
        {
            int batchSize = Settings.Default.MaximumRecordBatchSizeToPost;

            var numberOfRecords = records.Count();

            for (int recordsUploaded = 0; recordsUploaded < numberOfRecords; recordsUploaded += batchSize)
            {
                // Example: with a batch size of 50 and 120 records, posts go out at offsets 0, 50
                // and 100 and report 0, 29 and 58 percent, because integer division drops
                // fractions (3500/120 = 29).
                var currentProgressBarValue = recordsUploaded * ProgressBarUploadEnd / numberOfRecords;
                NotifySubscribers($"Uploaded {recordsUploaded} of {numberOfRecords} records", currentProgressBarValue);

                // The last batch may be shorter, since Take stops at the end of the list.
                var batchToUpload = records.Skip(recordsUploaded).Take(batchSize).ToList();
                if (!await hubClient.Post(hubConnectionData, batchToUpload))
                {
                    throw new FailedException();
                }
                MarkLoggerRecordsUploaded(batchToUpload);
            }
        }

        /// <summary>
        /// Each record is saved on its own right after the batch succeeds, so a crash midway leaves
        /// only the rest of that batch unsynced.
        /// </summary>
        private void MarkLoggerRecordsUploaded(IEnumerable<LoggerRecord> records)
        {

            foreach (var record in records)
            {
                record.IsSynced = true;
                database.UpdateLoggerRecord(record);
            }
        }

        #endregion Push


        #region Subscriber notification

        /// <summary>
        /// Publishes the message before the progress value, as two separate events.
        /// </summary>
        private static void NotifySubscribers(string message, int progress)
        {
            EventHub.EventHub.Instance.Publish(Events.EVENT_LOGGER_SYNC_MESSAGE, message);
            EventHub.EventHub.Instance.Publish(Events.EVENT_LOGGER_SYNC_PROGRESS, progress);
        }

        #endregion
    }
}
