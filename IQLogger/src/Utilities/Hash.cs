using System;
using System.Security.Cryptography;
using System.Text;
using IQLogger.Integration;
using Newtonsoft.Json;

namespace IQLogger.Utilities
{
    public static class Hash
    {
        /// <summary>
        /// SHA-256 over the transaction's JSON followed by the previous hash, as lower-case hex, so
        /// each journal line is chained to the one before it.
        /// </summary>
        public static string MakeHash(Transaction transaction, string previousHash)
        {
            var text = JsonConvert.SerializeObject(transaction) + previousHash;
            using (var sha256 = SHA256.Create())
            {
                var hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(text));
                return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
}
