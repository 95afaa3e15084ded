/*
 * Drives the integration journal end to end. A FileIntegrationTransactionWriter on a temporary
 * file is registered as the IIntegrationWriter in the provider handed to LoggerDatabase. Project
 * changes then go through that database, and the file's JSON lines are read back and checked. Each
 * line holds a Transaction and a Hash that chains to the previous line's hash. The first test
 * polls the file because lines may land after the database calls return; the second relies on
 * Dispose having written every queued record.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using IQLogger.Integration;
using IQLogger.Logger;
using IQLogger.Utilities;
using LiteDB;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using Shouldly;

namespace IQLogger.Tests
{
    public class IntegrationJournalTest
    {
        [Test]
        public void EachProjectChangeLeavesOneChainedJournalLine()
        {
            var path = Path.GetTempFileName();
            var writer = new FileIntegrationTransactionWriter(path);
            try
            {
                var serviceProvider = new ServiceCollection().AddSingleton<IIntegrationWriter>(writer).BuildServiceProvider();
                // An in-memory LiteDB store keeps the test off disk except for the journal file.
                using (var liteDatabase = new LiteDatabase(new MemoryStream()))
                {
                    var database = new LoggerDatabase(liteDatabase, serviceProvider);
                    var project = new Project { Name = "Alpha" };

                    database.InsertProject(project);
                    project.Name = "Beta";
                    database.UpdateProject(project);
                    database.DeleteProject(project);

                    var lines = ReadLines(path, 3);
                    lines.Length.ShouldBe(3);
                    var records = lines.Select(JObject.Parse).ToArray();
                    // One line per call, in call order; a delete carries only the project's Id as
                    // its Data, while create and update carry the project itself.
                    records.Select(x => (string)x["Transaction"]["TransactionType"]).ShouldBe(new[] { "Create", "Update", "Delete" });
                    records.ShouldAllBe(x => (string)x["Transaction"]["DataType"] == "Project");
                    ((string)records[1]["Transaction"]["Data"]["Name"]).ShouldBe("Beta");
                    ((string)records[2]["Transaction"]["Data"]).ShouldBe(project.Id.ToString());

                    // Recomputes the chain: the first hash uses a null previous hash, and each
                    // later one uses its own transaction and the hash just checked, so a missing,
                    // reordered or altered line fails the check at that line.
                    string previousHash = null;
                    foreach (var record in records)
                    {
                        var expected = Hash.MakeHash(record["Transaction"].ToObject<Transaction>(), previousHash);
                        ((string)record["Hash"]).ShouldBe(expected);
                        previousHash = expected;
                    }
                }
            }
            finally
            {
                writer.Dispose();
                File.Delete(path);
            }
        }

        [Test]
        public void ChangesStillQueuedAtDisposeReachTheJournal()
        {
            var path = Path.GetTempFileName();
            try
            {
                var writer = new FileIntegrationTransactionWriter(path);
                for (var i = 0; i < 5; i++)
                {
                    writer.CreateProjectRecord(new Project { Name = "Project " + i });
                }
                // No polling here: the five lines are counted right after Dispose returns.
                writer.Dispose();

                File.ReadAllLines(path).Length.ShouldBe(5);
            }
            finally
            {
                File.Delete(path);
            }
        }

        private static string[] ReadLines(string path, int count)
        {
            var stopwatch = Stopwatch.StartNew();
            string[] lines;
            // Sleeps before each read and gives up after 10 seconds, returning what it has so the
            // caller's length check reports a shortfall instead of hanging.
            do
            {
                Thread.Sleep(50);
                // FileShare.ReadWrite lets this open succeed while another handle still has the
                // file open for writing.
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = new StreamReader(stream))
                {
                    // RemoveEmptyEntries drops the empty piece after the final newline, so three
                    // written lines count as three.
                    lines = reader.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries);
                }
            } while (lines.Length < count && stopwatch.Elapsed < TimeSpan.FromSeconds(10));
            return lines;
        }
    }
}
