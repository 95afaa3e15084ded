/*
 * Pairs a transaction with its chain hash; each line of the session file is one serialized Record.
 */
using System.Collections.Concurrent;

namespace IQLogger.Integration
{
    public class Record
    {
        public Transaction Transaction;
        public string Hash;

        public Record(Transaction transaction, string hash)
        {
            Transaction = transaction;
            Hash = hash;
        }
    }
}
