/*
 * Checks that ZipUtil.Zip puts each given file into a new archive on the desktop, with entries
 * named by file name alone and in argument order, even while one file is still held open for
 * writing.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using IQLogger.Utilities;
using NUnit.Framework;
using Shouldly;

namespace IQLogger.Tests
{
    public class ZipUtilTest
    {
        [Test]
        public void EachFileGoesIntoTheZipUnderItsOwnName()
        {
            // A fresh folder named by a new Guid keeps the test files apart; the finally block
            // removes it with all its contents.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var database = Path.Combine(folder, "export.db");
            var log = Path.Combine(folder, "logfile.log");
            File.WriteAllText(database, "database");
            File.WriteAllText(log, "log");
            string zipPath = null;
            try
            {
                // The log file stays open for writing, as log4net keeps it.
                using (new FileStream(log, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
                {
                    zipPath = ZipUtil.Zip("zip-util-test.zip", database, log);
                }

                // SpecialFolderOption.Create makes sure the desktop path comes back even where the
                // folder did not yet exist.
                Path.GetDirectoryName(zipPath).ShouldBe(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory, Environment.SpecialFolderOption.Create));
                using (var zip = ZipFile.OpenRead(zipPath))
                {
                    zip.Entries.Select(x => x.FullName).ShouldBe(new[] { "export.db", "logfile.log" });
                    using (var reader = new StreamReader(zip.GetEntry("logfile.log").Open()))
                    {
                        reader.ReadToEnd().ShouldBe("log");
                    }
                }
            }
            finally
            {
                if (zipPath != null) File.Delete(zipPath);
                Directory.Delete(folder, true);
            }
        }
    }
}
