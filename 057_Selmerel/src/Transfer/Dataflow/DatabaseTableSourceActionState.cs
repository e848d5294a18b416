/*
 * Holds the saved settings of a database table source action, read and written as JSON with
 * Newtonsoft.Json. Three nested option groups cover dynamic layout, incremental reads and table
 * partitioning. A private setter-only property maps a JSON "ConnectionName" key onto
 * SharedConnectionName. Because that property has no getter, serialization writes only
 * "SharedConnectionName".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Dataflow;

public class DatabaseTableSourceActionState
{
    /// <summary>
    /// Used only during deserialization. If a document has both keys, the one read later sets
    /// SharedConnectionName.
    /// </summary>
    [JsonProperty("ConnectionName")]
    private string ConnectionName
    {
        set => SharedConnectionName = value;
    }
    [JsonProperty("SharedConnectionName")]
    public string SharedConnectionName { get; set; } = string.Empty;
    public string TableName            { get; set; } = string.Empty;
    /// <summary>
    /// Unlike TableName and SharedConnectionName, this defaults to null rather than an empty
    /// string.
    /// </summary>
    public string WhereClause          { get; set; }

    public bool                      IsDynamicLayout { get; set; }
    public DynamicLayoutOptionsState DynamicLayoutOptions { get; set; }

    public IncrementalReadOptionsState IncrementalReadOptions { get; set; }

    public TablePartitionOptionsState TablePartitionOptions { get; set; }
    
    public class DynamicLayoutOptionsState
    {
        public bool AddFieldsInSubsequentObjects { get; set; } = true;
        public bool DeleteFieldsInSubsequentObjects { get; set; } = true;
    }
    
    public class IncrementalReadOptionsState
    {
        /// <summary>
        /// Stored as a string; "None" is the default when the JSON omits it.
        /// </summary>
        public string IncrementalReadStrategy { get; set; } = "None";
        public string IncrementalTransferFieldName { get; set; }
        public string IncrementalTransferFilePath  { get; set; }
        public bool   PerformFullLoad              { get; set; }
    }

    public class TablePartitionOptionsState
    {
        public bool              PartitionTable     { get; set; }
        /// <summary>
        /// Defaults to 1 even when PartitionTable is false.
        /// </summary>
        public int               PartitionCount     { get; set; } = 1;
        public string            PartitionKeyField  { get; set; }
        public List<string>      PartitionKeyValues { get; set; }
    }
}
