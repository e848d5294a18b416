/*
 * Settings for writing dataflow rows into a database table. Each property is tied to a fixed JSON
 * key through Newtonsoft.Json attributes, so the stored format does not follow renames of the C#
 * properties. Because Newtonsoft.Json fills an object that was created with these initializers,
 * any key absent from the JSON keeps the default shown here.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Dataflow
{
    public class DatabaseTableDestinationActionState
    {
        [JsonProperty("SharedConnectionName")]
        public string SharedConnectionName { get; set; } = string.Empty;

        [JsonProperty("TableName")] 
        public string TableName { get; set; } = string.Empty;

        [JsonProperty("CreateNewTable")] 
        public bool CreateNewTable { get; set; } = false;

        [JsonProperty("TruncateTable")] 
        public bool TruncateTable { get; set; } = false;

        /// <summary>
        /// Defaults to null rather than an empty list, so readers see null when no key fields were
        /// stored.
        /// </summary>
        [JsonProperty("KeyFields")] 
        public List<string> KeyFields { get; set; } = null;

        [JsonProperty("PortType")] 
        public string PortType { get; set; } = "OneForEachAction";

        [JsonProperty("WritePorts")] 
        public string WritePorts { get; set; } = "Insert";

        [JsonProperty("UseParallelWrites")]
        public bool UseParallelWrites { get; set; } = false;

        /// <summary>
        /// Row count per bulk insert batch when the JSON does not give one.
        /// </summary>
        [JsonProperty("BulkInsertBatchSize")]
        public int BulkInsertBatchSize { get; set; } = 1000;

        /// <summary>
        /// Null by default, so the nested options object exists only when it is set in code or
        /// present in the JSON.
        /// </summary>
        [JsonProperty("InsertOptions")]
        public InsertOptionsState InsertOptions { get; set; } = null;

        public class InsertOptionsState
        {
            [JsonProperty("TableWriteType")] 
            public string TableWriteType { get; set; } = "Array";
            [JsonProperty("UseTransactions")] 
            public bool UseTransactions { get; set; } = false;
            [JsonProperty("TransactionCommitAction")] 
            public string TransactionCommitAction { get; set; } = "CommitAtEnd";
        }
    }
}
