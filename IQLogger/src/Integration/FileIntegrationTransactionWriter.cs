/*
 * Writes an append-only integration log in which each change to a project, drillhole or logger
 * record is one JSON line carrying a hash chained to the one before. Callers build a Transaction
 * through the Create, Update and Delete methods; MakeRecord snapshots its data, extends the hash
 * chain and enqueues it, and a background task started in the constructor drains the queue into
 * the session file. The queue is the only handoff between callers and that task. Dispose must be
 * called to stop the task, let it write what is still queued and close the file.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IQLogger.Logger;
using IQLogger.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IQLogger.Integration
{
    public class FileIntegrationTransactionWriter : IIntegrationWriter
    {
        public static string CreateSessionFile()
        {
            Directory.CreateDirectory(AppPath.IntegrationPath);
            // Json.NET renders the UTC time as an ISO-style string in quotes; colons are swapped
            // for dashes and the quotes dropped so the text can go into a file name.
            var date = JsonConvert.SerializeObject(DateTime.UtcNow);
            date = date.Replace(":", "-").Replace("\"", "");
            var sessionFile = Path.Combine(AppPath.IntegrationPath, "IQLOGGER_integration_" + date + ".log");
            // The file is created empty, or truncated if one with that name already exists, then
            // closed so the constructor can reopen it for appending.
            File.Create(sessionFile).Close();
            return sessionFile;
        }

        /// <summary>
        /// Head of the hash chain: null until the first record, then the hash of the latest record
        /// enqueued.
        /// </summary>
        private string PreviousHash;
        /// <summary>
        /// Handoff between the caller threads that enqueue and the background task that peeks and
        /// dequeues.
        /// </summary>
        private readonly ConcurrentQueue<Record> Transactions = new ConcurrentQueue<Record>();
        /// <summary>
        /// Cleared by Dispose to tell the background loop to finish.
        /// </summary>
        private bool Run = true;
        /// <summary>
        /// Counts failed writes over the writer's life and is never reset; once it reaches
        /// MaxTryCount, the loop ends as soon as Run is cleared, even with records still queued.
        /// </summary>
        private int TryCount;
        private readonly int MaxTryCount = 3;

        private readonly Task Task;
        private readonly FileStream SourceStream;

        public FileIntegrationTransactionWriter(string filePath)
        {
            // Append mode keeps any lines already in the file; FileShare.Read lets others open it
            // for reading while this stream holds it.
            SourceStream = new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.Read, 4096, true);
            // The loop starts at once and runs until Dispose; records enqueued before it gets
            // going simply wait in the queue.
            Task = Task.Run(() =>
            {
                WriteTransaction();
            });
        }

        /// <summary>
        /// Background loop; it peeks, writes and only then dequeues, so a failed write leaves the
        /// record at the head and order is kept. Once stopped it still writes what is queued, while
        /// retries are left.
        /// </summary>
        private void WriteTransaction()
        {
            while (Run || (!Transactions.IsEmpty && TryCount < MaxTryCount))
            {
                if (Transactions.TryPeek(out var transactionPair))
                {
                    try
                    {
                        // One record per line, newline-terminated, so the file can be read back
                        // line by line.
                        var data = JsonConvert.SerializeObject(transactionPair) + "\n";
                        var encodeData = Encoding.UTF8.GetBytes(data);
                        SourceStream.Write(encodeData, 0, encodeData.Length);
                        // Flush(true) pushes the bytes through to disk, not just into the OS
                        // cache, before the record is dequeued.
                        SourceStream.Flush(true);
                        Transactions.TryDequeue(out _);
                    }
                    catch (Exception e)
                    {
                        if (TryCount < MaxTryCount)
                        {
                            TryCount++;
                            WriteTransaction();
                        }

                        LoggingUtil.LogError($"Error when writing into integration file: {e}");
                    }

                    // A short pause after each record handled, whether the write succeeded or not.
                    Thread.Sleep(10);
                }
            }
        }

        /// <summary>
        /// Create and Update transactions carry the entity itself as Data; every transaction gets a
        /// fresh Guid and the current UTC time.
        /// </summary>
        public void CreateLoggerRecord(LoggerRecord loggerRecord)
        {
            var transaction = new Transaction
            {
                TransactionType = TransactionType.Create,
                TransactionId = Guid.NewGuid(),
                TransactionTime = DateTime.UtcNow,
                DataType = DataType.LoggerRecord,
                Data = loggerRecord
            };
            MakeRecord(transaction);
        }

        public void CreateProjectRecord(Project project)
        {
            var transaction = new Transaction
            {
                TransactionType = TransactionType.Create,
                TransactionId = Guid.NewGuid(),
                TransactionTime = DateTime.UtcNow,
                DataType = DataType.Project,
                Data = project
            };
            MakeRecord(transaction);
        }

        public void CreateDrillholeRecord(Drillhole drillhole)
        {
            var transaction = new Transaction
            {
                TransactionType = TransactionType.Create,
                TransactionId = Guid.NewGuid(),
                TransactionTime = DateTime.UtcNow,
                DataType = DataType.Drillhole,
                Data = drillhole
            };
            MakeRecord(transaction);
        }

        public void UpdateProjectRecord(Project project)
        {
            var transaction = new Transaction
            {
                TransactionType = TransactionType.Update,
                TransactionId = Guid.NewGuid(),
                TransactionTime = DateTime.UtcNow,
                DataType = DataType.Project,
                Data = project
            };
            MakeRecord(transaction);
        }

        public void UpdateDrillholeRecord(Drillhole drillhole)
        {
            var transaction = new Transaction
            {
                TransactionType = TransactionType.Update,
                TransactionId = Guid.NewGuid(),
                TransactionTime = DateTime.UtcNow,
                DataType = DataType.Drillhole,
                Data = drillhole
            };
            MakeRecord(transaction);
        }

        public void UpdateLoggerRecord(LoggerRecord loggerRecord)
        {
            var transaction = new Transaction
            {
                TransactionType = TransactionType.Update,
                TransactionId = Guid.NewGuid(),
                TransactionTime = DateTime.UtcNow,
                DataType = DataType.LoggerRecord,
                Data = loggerRecord
            };
            MakeRecord(transaction);
        }

        public void DeleteProjectRecord(Project project)
        {
            var transaction = new Transaction
            {
                TransactionType = TransactionType.Delete,
                TransactionId = Guid.NewGuid(),
                TransactionTime = DateTime.UtcNow,
                DataType = DataType.Project,
                Data = project.Id
            };
            // A delete records only the entity's Id, so the line shows which entity went but none
            // of its fields.
            MakeRecord(transaction);
        }

        public void DeleteDrillholeRecord(Drillhole drillhole)
        {
            var transaction = new Transaction
            {
                TransactionType = TransactionType.Delete,
                TransactionId = Guid.NewGuid(),
                TransactionTime = DateTime.UtcNow,
                DataType = DataType.Drillhole,
                Data = drillhole.Id
            };
            MakeRecord(transaction);
        }

        public void DeleteLoggerRecord(LoggerRecord loggerRecord)
        {
            var transaction = new Transaction
            {
                TransactionType = TransactionType.Delete,
                TransactionId = Guid.NewGuid(),
                TransactionTime = DateTime.UtcNow,
                DataType = DataType.LoggerRecord,
                Data = loggerRecord.Id
            };
            MakeRecord(transaction);
        }

        /// <summary>
        /// Hashing and enqueuing happen together and in call order; concurrent callers could
        /// interleave PreviousHash, so calls are expected from a single thread. The data is taken
        /// as it is now, so a later change to the entity reaches neither this line nor its hash.
        /// </summary>
        private void MakeRecord(Transaction transaction)
        {
            transaction.Data = JToken.FromObject(transaction.Data);
            // The new hash is built from this transaction and the previous hash, and then becomes
            // the previous hash for the next call.
            PreviousHash = Hash.MakeHash(transaction, PreviousHash);
            var record = new Record(transaction, PreviousHash);
            Transactions.Enqueue(record);
        }

        /// <summary>
        /// Stops the loop and waits for the task, which first writes the records still queued,
        /// before closing the stream.
        /// </summary>
        public void Dispose()
        {
            Run = false;
            Task.Wait();
            SourceStream.Close();
        }
    }
}
