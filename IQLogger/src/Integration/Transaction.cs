/*
 * One change as written to the integration file; the converters write both enums by name, and Data
 * holds the entity, or only its Id for a delete.
 */
using System;
using IQLogger.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IQLogger.Integration
{
    public class Transaction
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public TransactionType TransactionType;
        public DateTime TransactionTime;
        public Guid TransactionId;
        [JsonConverter(typeof(StringEnumConverter))]
        public DataType DataType;
        public object Data;
    }
}
