/*
 * Upgrades a LiteDB logger database one version step at a time. Migrate walks the version numbers
 * above the current one and, for 2, 3 and 4, hands the matching upgrade method to
 * AttemptMigration. AttemptMigration takes a backup, runs the step and calls SetDbVersion, or
 * restores the backup if the step throws. Steps run in ascending order, so each one works on data
 * already reshaped by the earlier steps.
 */
using System;
using System.Linq;
using IQLogger.Logger;
using IQLogger.Utilities;
using LiteDB;

namespace IQLogger.DatabaseUpgrades
{
    /// <summary>
    /// Defines the <see cref="DatabaseMigration" />
    /// </summary>
    public class DatabaseMigration
    {
        /// <summary>
        /// The Migrate
        /// </summary>
        /// <param name="database">The database<see cref="ILoggerDatabase"/></param>
        /// <param name="operatingVersion">The operatingVersion<see cref="double"/></param>
        /// <param name="appVersion">The appVersion<see cref="double"/></param>
        public static void Migrate(ILoggerDatabase database, double operatingVersion, double appVersion)
        {
            // The start is truncated, so a stored version of 2.0 begins at 3 and runs the 2→3 and
            // 3→4 steps, while 3.5 gives (int)4.5 = 4 and runs only the 3→4 step. A version of 4
            // or more matches no upgrade case.
            for (var i = (int)(operatingVersion + 1); i < 9; i++)
                switch (i)
                {
                    case 1:continue;
                    
                    // Each case passes its target version, which AttemptMigration uses to label
                    // the backup it takes and may later restore.
                    case 2: AttemptMigration(database, 2, UpgradeOneTwo);
                        continue;
                    
                    case 3:AttemptMigration(database,3, UpgradeTwoThree); continue;
                   
                    case 4: AttemptMigration(database, 4, UpgradeThreeFour);continue;
                    
                    default: continue;
                }
        }

        /// <summary>
        /// Clamps near-vertical drillhole dips to ±89 and rebuilds each affected reading's
        /// orientation. It then refreshes the derived drillhole orientation and normalises
        /// StructureType, custom lists and battery status on every record.
        /// </summary>
        private static void UpgradeOneTwo(ILoggerDatabase database)

        {
            // These are declared outside both loops, so a lineation copies the angles of the last
            // plane seen, even one from another drillhole. If a lineation comes before any plane,
            // it gets alpha 0 and beta 0.
            var prevAlpha = 0d;
            double? prevBeta = 0d;

            var drillholes = database.Drillholes;

            var loggerRecords = database.LoggerRecords;

            // Indexes on fields that later code presumably queries; EnsureIndex leaves an index
            // that already exists in place.
            drillholes.EnsureIndex(x => x.OrientationDrillhole);

            loggerRecords.EnsureIndex(x => x.BatteryStatus);

            loggerRecords.EnsureIndex(x => x.Firmware);

            loggerRecords.EnsureIndex(x => x.serialNumber);

            foreach (var drillhole in database.Drillholes.FindAll())
            {
                // Example: a hole stored with Dip 90 becomes 89, and each of its readings gets
                // Config.Dip -89, the opposite sign.
                if (drillhole.Dip > 89)
                {
                    drillhole.Dip = 89;
                    // Readings are matched by drillhole name and project name, not by Id.
                    foreach (var record in database.LoggerRecords.Find(x =>
                        x.Drillhole.Name == drillhole.Name && x.Drillhole.Project.Name == drillhole.Project.Name))
                    {
                        record.Config.Dip = -89;

                        // This copy is only temporary, because the final loop over all records
                        // overwrites StructureType with "Lineation" or "Plane".
                        record.Config.StructureType = record.Config.Structure;

                        // Questionable is stored as the string "True"; any other value, including
                        // null, becomes 0 for the rebuilt feature.
                        var isQuestionable = record.OrientationFeature.Questionable == "True" ? (byte)1 : (byte)0;

                        record.OrientationFeature = new OrientationFeature(record.Config, record.OrientationFeature.Depth, record.OrientationFeature.Quaternion, record.OrientationFeature.InitialQuaternion, isQuestionable,
                            record.OrientationFeature.PrevAlpha, record.OrientationFeature.PrevBeta, record.OrientationFeature.PrevDip, record.OrientationFeature.PrevPlaneID);

                        // Example: a plane with alpha 30 and beta 120, followed by a lineation,
                        // gives the lineation alpha 30 and beta 120.
                        if (!record.Config.StructureType.Contains("Lineation"))
                        {
                            prevAlpha = record.OrientationFeature.AlphaAngle;
                            prevBeta = record.OrientationFeature.BetaAngle;
                        }
                        else
                        {
                            record.OrientationFeature.AlphaAngle = prevAlpha;
                            record.OrientationFeature.BetaAngle = prevBeta;
                        }

                        database.UpdateLoggerRecord(record);
                    }
                }

                if (drillhole.Dip < -89)
                {
                    drillhole.Dip = -89;
                    foreach (var record in database.LoggerRecords.Find(x =>
                            x.Drillhole.Name == drillhole.Name && x.Drillhole.Project.Name == drillhole.Project.Name))
                    {
                        // This mirrors the branch above: a Dip of -90 becomes -89 and each
                        // reading's Config.Dip becomes 89.
                        record.Config.Dip = 89;

                        record.Config.StructureType = record.Config.Structure;

                        var isQuestionable = record.OrientationFeature.Questionable == "True" ? (byte)1 : (byte)0;

                        record.OrientationFeature = new OrientationFeature(record.Config, record.OrientationFeature.Depth, record.OrientationFeature.Quaternion, record.OrientationFeature.InitialQuaternion, isQuestionable,
                            record.OrientationFeature.PrevAlpha, record.OrientationFeature.PrevBeta, record.OrientationFeature.PrevDip, record.OrientationFeature.PrevPlaneID);

                        if (!record.Config.StructureType.Contains("Lineation"))
                        {
                            prevAlpha = record.OrientationFeature.AlphaAngle;
                            prevBeta = record.OrientationFeature.BetaAngle;
                        }
                        else
                        {
                            record.OrientationFeature.AlphaAngle = prevAlpha;
                            record.OrientationFeature.BetaAngle = prevBeta;
                        }

                        database.UpdateLoggerRecord(record);
                    }
                }

                database.UpdateDrillhole(drillhole);

                // OrientationDrillhole is built from the dip after clamping, so the clamp must
                // come before it.
                drillhole.OrientationDrillhole =
                    new OrientationDrillhole(drillhole.Dip, drillhole.TrueNorthAzimuth);

                database.UpdateDrillhole(drillhole);
            }

            // Each project is written back unchanged through UpdateProject.
            foreach (var project in database.Projects.FindAll())
            {
                database.UpdateProject(project);
            }

            foreach (var record in database.LoggerRecords.FindAll())
            {

                // This uses the drillhole embedded in the record, not the one just saved in the
                // Drillholes collection.
                record.Drillhole.OrientationDrillhole = new OrientationDrillhole(record.Drillhole.Dip, record.Drillhole.TrueNorthAzimuth);
                

                // Any Structure containing "Lineation" counts as a lineation; every other value,
                // including an empty one, becomes "Plane".
                if (record.Config.Structure.Contains("Lineation"))
                {
                    record.Config.StructureType = "Lineation";
                }
                else
                {
                    record.Config.StructureType = "Plane";
                }
                
                record.CustomList1Item = null;
                record.CustomList2Item = null;
                record.BatteryStatus = 0;
                
                database.UpdateLoggerRecord(record);
            }
        }

        /// <summary>
        /// Moves each stored hub password from the plain HubPassword field into ProtectedPassword
        /// through ProtectUtil.Protect. It reads the credentials through the schemaless collection,
        /// so it is not bound to the current Credentials class shape.
        /// </summary>
        private static void UpgradeTwoThree(ILoggerDatabase database)
        {
            var credentials = database.GetSchemalessCollection("credentials");

            foreach (var cred in credentials.FindAll())
            {
                var password = cred["HubPassword"];
                // Documents whose HubPassword is null are left untouched.
                if (password.IsNull) continue;
                
                cred.Remove("HubPassword");
                cred["ProtectedPassword"] = ProtectUtil.Protect(password);

                credentials.Update(cred);
            }
        }
        private static void UpgradeThreeFour(ILoggerDatabase database)
        {
            // Every record whose IsSynced is not true is rewritten with it set to false.
            foreach (var record in database.LoggerRecords.Find(x => x.IsSynced != true))
            {
                record.IsSynced = false;
                database.UpdateLoggerRecord(record);
            }
        }

        /// <summary>
        /// A step that throws is logged and restored from the backup taken under the same version
        /// number. The exception is not rethrown, so Migrate goes on to the next case.
        /// </summary>
        private static void AttemptMigration(ILoggerDatabase database, int version, Action<ILoggerDatabase> migration)
        {
            // The backup is taken before the step runs, so a revert restores the state from before
            // this step only.
            database.Backup(version);
            try
            {
                migration.Invoke(database);
                // The version is updated only after the migration returns without throwing.
                database.SetDbVersion();
                LoggingUtil.LogInfo($"Successfully updated database to version {database.GetDbVersion()}");
            }
            catch (Exception e)
            {
                LoggingUtil.LogError($"Error when updating database : {e}");
                database.Revert(version);
            }
        }
    }
}
