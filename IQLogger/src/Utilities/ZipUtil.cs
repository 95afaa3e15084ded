using System;
using System.IO;
using System.IO.Compression;

namespace IQLogger.Utilities
{
    public static class ZipUtil
    {
        /// <summary>
        /// Writes zipFileName on the user's Desktop, replacing an earlier one, with each file stored
        /// under its own name. Files are read with shared access, so the open log file can be added.
        /// </summary>
        public static string Zip(string zipFileName, params string[] files)
        {
            var desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory, Environment.SpecialFolderOption.Create);
            Directory.CreateDirectory(desktop);
            var zipPath = Path.Combine(desktop, zipFileName);
            File.Delete(zipPath);

            using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                foreach (var file in files)
                {
                    var entry = zip.CreateEntry(Path.GetFileName(file));
                    using (var source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var target = entry.Open())
                    {
                        source.CopyTo(target);
                    }
                }
            }

            return zipPath;
        }
    }
}
