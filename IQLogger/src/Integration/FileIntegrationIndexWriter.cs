/*
 * Keeps a JSON index of integration session files. CreateIndexFile makes sure the folder and an
 * empty index file exist and returns its path, which the constructor then loads; each
 * AppendSessionFile adds one entry and rewrites the whole file from the in-memory list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using IQLogger.Utilities;
using Newtonsoft.Json;

namespace IQLogger.Integration
{
    public class FileIntegrationIndexWriter
    {
        public static string CreateIndexFile()
        {
            Directory.CreateDirectory(AppPath.IntegrationPath);
            var indexFile = Path.Combine(AppPath.IntegrationPath, "IQLOGGER_integration_index.log");
            if (!File.Exists(indexFile))
            {
                File.Create(indexFile).Close();
            }
            return indexFile;
        }

        private readonly string FilePath;
        private int TryCount;
        private readonly int MaxTryCount = 3;
        private readonly List<FileIndex> FilesIndex = new List<FileIndex>();

        public FileIntegrationIndexWriter(string filePath)
        {
            FilePath = filePath;
            using (var source = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, true))
            {
                var reader = new StreamReader(source, Encoding.UTF8);
                // A new, empty index file deserializes to null, so the list stays empty instead of
                // becoming null.
                var data = JsonConvert.DeserializeObject<List<FileIndex>>(reader.ReadToEnd());
                if (data != null)
                {
                    FilesIndex = data;
                }
            }
        }

        public void AppendSessionFile(string sessionFile)
        {
            FilesIndex.Add(new FileIndex(sessionFile));

            try
            {
                // FileMode.Create truncates the file, so every append writes out the complete
                // list, not just the new entry.
                using (var source = new FileStream(FilePath, FileMode.Create, FileAccess.Write, FileShare.Read, 4096, true))
                {
                    var json = JsonConvert.SerializeObject(FilesIndex);
                    var jsonBytes = Encoding.UTF8.GetBytes(json);
                    source.Write(jsonBytes, 0, jsonBytes.Length);
                }
            }
            catch (Exception e)
            {
                // When the retries are used up the entry is left in the list, so it still reaches
                // the file with the next successful append.
                LoggingUtil.LogError($"Error when AppendSessionFile : {e}");
                // Retries at most three times over the writer's whole life, because TryCount is
                // never reset; the entry is taken out first, since a retry adds it again.
                if (TryCount < MaxTryCount)
                {
                    TryCount++;
                    FilesIndex.RemoveAt(FilesIndex.Count - 1);
                    AppendSessionFile(sessionFile);
                }
            }
        }
    }
}
