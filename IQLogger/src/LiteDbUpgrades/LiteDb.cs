/*
 * Upgrades the local LiteDB database file from the version-1 format in place, using two bundled
 * LiteDB shell executables run as child processes. Upgrade first asks the older shell for the
 * file's version. Only when its output contains the Version1 text is the database dumped with that
 * shell, loaded into a temporary database by the newer shell, and swapped in over the original,
 * which is kept as a backup. Each step waits for its process to exit before the next starts.
 */
using System;
using System.Diagnostics;
using System.IO;
using IQLogger.Utilities;

namespace IQLogger.LiteDbUpgrades
{
    public static class LiteDb
    {
        private const string LiteDb2_0_0_RC = @"LiteDbUpgrades\\v2.0.0-rc\\LiteDB.Shell.exe";
        private const string LiteDb2_0_0 = @"LiteDbUpgrades\\v2.0.0\\LiteDB.Shell.exe";
        private const string Version1 = @"v1.0.4";

        private static bool IsVersion1()
        {
            using var process = RunProcess(LiteDb2_0_0_RC, Logger.LoggerDatabase.FilePath, "--exec", "version", "--exec", "exit");
            string output = "";

            while (!process.StandardOutput.EndOfStream)
            {
                // Lines are joined without separators, since only a substring match is needed.
                output += process.StandardOutput.ReadLine();
            }

            process.WaitForExit();

            if (output.Contains(Version1))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each argument reaches the shell whole, so a path with spaces stays one argument.
        /// </summary>
        private static Process RunProcess(string processPath, params string[] arguments)
        {
            // Output is redirected so IsVersion1 can read it; the caller owns the returned process
            // and must dispose it.
            var process = new Process
            {
                StartInfo =
                {
                    FileName = processPath,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                }
            };
            foreach (var argument in arguments)
            {
                process.StartInfo.ArgumentList.Add(argument);
            }
            process.Start();
            return process;
        }

        private static void UpgradeToVersion2()
        {
            LoggingUtil.LogInfo("Upgrade to version 2");

            var temporaryDatabase = ImportDumpedDatabase(DumpExistingDatabase());
            RenameTempDatabase(temporaryDatabase);
        }

        private static void RenameTempDatabase(string tempDatabase)
        {
            LoggingUtil.LogInfo("Rename temporary database : " + tempDatabase);
            var v1DatabaseBackupFilename = Path.Combine(AppPath.AppData, "database_v1.db");
            // File.Replace moves the temporary database over the live file and keeps the old file
            // under the backup name, so temp.db no longer exists afterwards.
            File.Replace(tempDatabase, Logger.LoggerDatabase.FilePath, v1DatabaseBackupFilename, false);
        }

        private static string DumpExistingDatabase()
        {
            LoggingUtil.LogInfo("Dumping database");
            var dumpFile = Path.Combine(AppPath.AppData, "dump.dmp");
            // The dump command and its redirect go to the shell as one exec argument, and exit
            // ends the shell once it has run.
            using var process = RunProcess(LiteDb2_0_0_RC, Logger.LoggerDatabase.FilePath, "--exec", $"dump > {dumpFile}", "--exec", "exit");
            process.WaitForExit();
            return dumpFile;
        }

        private static string ImportDumpedDatabase(string dumpFile)
        {
            LoggingUtil.LogInfo("Importing dumped database : " + dumpFile);
            var temporaryDatabase = Path.Combine(AppPath.AppData, "temp.db");
            using var process = RunProcess(LiteDb2_0_0, temporaryDatabase, "--exec", $"dump < {dumpFile}", "--exec", "exit");
            process.WaitForExit();
            // The dump is deleted once imported; the temporary database stays until
            // RenameTempDatabase moves it.
            File.Delete(dumpFile);
            return temporaryDatabase;
        }

        public static void Upgrade()
        {
            if (IsVersion1())
            {
                UpgradeToVersion2();
            }
            else
            {
                LoggingUtil.LogInfo("Dabatabse version > 1");
            }
        }
    }
}
