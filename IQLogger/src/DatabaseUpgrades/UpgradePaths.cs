/*
 * Migrates the logger's local database from its first schema to its second. UpgradeIncrement walks
 * version steps upward from the stored version and runs UpgradeOneTwo at step 2. UpgradeOneTwo
 * first copies the live database file into a backup subfolder. It then clamps drillhole dips,
 * rebuilds orientation objects, normalises structure types and writes every drillhole, project and
 * record back before stamping the new version. Any exception in that work is logged, shown to the
 * user and followed by RevertDatabase, which copies the backup over the live file.
 */
using IQLogger.Logger;
using IQLogger.Resources;
using IQLogger.Utilities;
using System;
using System.IO;
using System.Windows;

namespace IQLogger.DatabaseUpgrades
{
	public class UpgradePaths
	{
		public static void UpgradeIncrement(double operatingversion, double Appversion) {

			// Steps run from operatingversion + 1 up to 8, and the cast truncates. An operating
			// version of 1 starts at step 2 and calls UpgradeOneTwo once, while 2 or higher starts
			// past it and changes nothing.
			int versionsavailable = 9;
			int currentversion = 1;
			var differenceVersion = operatingversion + 1;

			for (int i = (int)differenceVersion; i < versionsavailable; i++)
			{
				currentversion = i;

				switch (currentversion)
				{
					case 1:
						break;
					case 2:
						UpgradeOneTwo();
						break;
					case 3:
						break;
					default:
						break;
				}
			}

		}
		public static void UpgradeOneTwo()
		{
			// These hold the alpha and beta of the last non-lineation record processed; they carry
			// across records and drillholes and start at 0.
			double prevAlpha = 0;
			double prevbeta = 0;
			var username = System.Environment.UserName;
			// The live database is copied into the backup subfolder, overwriting any earlier
			// backup. This happens before the try, so a failed copy is thrown to the caller and no
			// revert is attempted.
			System.IO.Directory.CreateDirectory(string.Format(@"C:\Users\{0}\AppData\Roaming\ExampleVendor\IQ-LOGGER\VersionOneBackup", username));
			var pathto = Path.Combine(string.Format(@"C:\Users\{0}\AppData\Roaming\ExampleVendor\IQ-LOGGER", username), "database.db");
			var pathfrom = Path.Combine(string.Format(@"C:\Users\{0}\AppData\Roaming\ExampleVendor\IQ-LOGGER\VersionOneBackup", username), "database.db");
			System.IO.File.Copy(pathto, pathfrom, true);
			try
			{
				var db = new LoggerDatabase();

                var drillholes = db.Drillholes;
                var projects = db.Projects;
                var loggerRecords = db.LoggerRecords;

				drillholes.EnsureIndex(x => x.OrientationDrillhole);
				loggerRecords.EnsureIndex(x => x.BatteryStatus);
				loggerRecords.EnsureIndex(x => x.Firmware);
				loggerRecords.EnsureIndex(x => x.serialNumber);

				var drillholeenum = db.Drillholes.FindAll();

				foreach (Drillhole drillhole in drillholeenum)
				{
					// A dip above 89 is clamped to 89, and each of that drillhole's records gets
					// the opposite config dip, -89; the next branch mirrors this for dips below
					// -89.
					if (drillhole.Dip > 89)
					{
						drillhole.Dip = 89;
						var Recordwithdrillhole = db.LoggerRecords.Find(x => x.Drillhole.Name == drillhole.Name && x.Drillhole.Project.Name == drillhole.Project.Name);
						foreach (var record in Recordwithdrillhole)
						{
							record.Config.Dip = -89;
							record.Config.StructureType = record.Config.Structure;
							byte questionable = 0;
							// Only the exact string "True" becomes 1 for the constructor; any
							// other value, including null, becomes 0.
							if (record.OrientationFeature.Questionable == "True")
							{
								questionable = 1;
							}
							else
							{
								questionable = 0;
							}

							record.OrientationFeature = new OrientationFeature(record.Config, record.OrientationFeature.Depth, record.OrientationFeature.Quaternion, record.OrientationFeature.InitialQuaternion, questionable, record.OrientationFeature.PrevAlpha, record.OrientationFeature.PrevBeta, record.OrientationFeature.PrevDip, record.OrientationFeature.PrevPlaneID);

							// Lineation records inherit the angles of the non-lineation record
							// processed just before them, so a lineation met before any such
							// record gets 0, 0.
							if ((!record.Config.StructureType.Contains("Lineation")))
							{
								prevAlpha = record.OrientationFeature.AlphaAngle;
								prevbeta = record.OrientationFeature.BetaAngle;
							}
							else
							{
								record.OrientationFeature.AlphaAngle = prevAlpha;
								record.OrientationFeature.BetaAngle = prevbeta;
							}
							loggerRecords.Update(record);
						}

					}
					if (drillhole.Dip < -89)
					{
						drillhole.Dip = -89;
						var Recordwithdrillhole = db.LoggerRecords.Find(x => x.Drillhole.Name == drillhole.Name && x.Drillhole.Project.Name == drillhole.Project.Name);
						foreach (var record in Recordwithdrillhole)
						{
							record.Config.Dip = 89;
							record.Config.StructureType = record.Config.Structure;

							byte questionable = 0;
							if (record.OrientationFeature.Questionable == "True")
							{
								questionable = 1;
							}
							else
							{
								questionable = 0;
							}

							record.OrientationFeature = new OrientationFeature(record.Config, record.OrientationFeature.Depth, record.OrientationFeature.Quaternion, record.OrientationFeature.InitialQuaternion, questionable, record.OrientationFeature.PrevAlpha, record.OrientationFeature.PrevBeta, record.OrientationFeature.PrevDip, record.OrientationFeature.PrevPlaneID);

							if ((!record.Config.StructureType.Contains("Lineation")))
							{
								prevAlpha = record.OrientationFeature.AlphaAngle;
								prevbeta = record.OrientationFeature.BetaAngle;
							}
							else
							{
								record.OrientationFeature.AlphaAngle = prevAlpha;
								record.OrientationFeature.BetaAngle = prevbeta;
							}
							loggerRecords.Update(record);
						}

					}

					// The clamped dip is saved first, then OrientationDrillhole is rebuilt from it
					// and the azimuth and saved again.
					drillholes.Update(drillhole);

					drillhole.OrientationDrillhole = new OrientationDrillhole(drillhole.Dip, drillhole.TrueNorthAzimuth);
					drillholes.Update(drillhole);
				}

				var projectenum = db.Projects.FindAll();

				foreach (Project project in projectenum)
				{
					projects.Update(project);
				}

				// Every record, clamped or not, gets its embedded drillhole orientation rebuilt
				// and its StructureType set to exactly "Lineation" or "Plane" by a case-sensitive
				// match on Structure. Its custom list items are cleared and its battery status is
				// zeroed.
				var loggerrecords = db.LoggerRecords.FindAll();

				foreach (LoggerRecord record in loggerrecords)
				{
					record.Drillhole.OrientationDrillhole = new OrientationDrillhole(record.Drillhole.Dip, record.Drillhole.TrueNorthAzimuth);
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
					loggerRecords.Update(record);
				}

				// An exception before this point skips the version stamp.
				db.SetDbVersion();


				LoggingUtil.LogInfo($"Successfully updated database to version {db.GetDbVersion()}");
			}
			catch (Exception E)
			{
				LoggingUtil.LogError($"Error when updating database : {E.ToString()}");
				MessageBox.Show(UINotifications.UpgradeFailure);
				RevertDatabase();
			}
		}

		public static void RevertDatabase()
		{
			var username = System.Environment.UserName;
			var pathto = Path.Combine(string.Format(@"C:\Users\{0}\AppData\Roaming\ExampleVendor\IQ-LOGGER", username), "database.db");
			var pathfrom = Path.Combine(String.Format(@"C:\Users\{0}\AppData\Roaming\ExampleVendor\IQ-LOGGER\VersionOneBackup", username), "database.db");
			// The restore runs only when both the backup folder and its database file exist;
			// otherwise the method returns without a message.
			if ((Directory.Exists(string.Format(@"C:\Users\{0}\AppData\Roaming\ExampleVendor\IQ-LOGGER\VersionOneBackup", username))) && File.Exists(string.Format(@"C:\Users\{0}\AppData\Roaming\ExampleVendor\IQ-LOGGER\VersionOneBackup\database.db", username)))
			{
				File.Copy(pathfrom, pathto, true);
				LoggingUtil.LogInfo("Reverted Database successfully");
				MessageBox.Show(UINotifications.RevertSuccess);
			}
		}
	}

}
