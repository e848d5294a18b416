using System;
using System.Data;

namespace Selmerel.Core
{
   /// <summary>
   /// The rows can come from Reader, DataTable or DataFilePath. Which one is used is left to the
   /// consumer of these options.
   /// </summary>
   public class BulkInsertOptions
    {
        public string TableName { get; set; }
        public IDataReader Reader;
        /// <summary>
        /// The arrays and the config collection start empty rather than null, so consumers can
        /// enumerate them without null checks.
        /// </summary>
        public string[] SystemGeneratedColumns { get; set; } = Array.Empty<string>();
        public MappedColumn[] MappedColumns { get; set; } = Array.Empty<MappedColumn>();
        public DataTable DataTable;
        /// <summary>
        /// Gets/Sets the TableInfo that holds the descriptors for the target table, such as constraints.
        /// </summary>
        public TableInfo TableInfo { get; set; }
        public string DataFilePath { get; set; }
        public string ConfigFilePath { get; set; }
        public int CopyOptions { get; set; }
        public DatabaseInfo DbInfo { get; set; }
        public BulkInsertConfigTableColumnCollection ConfigColumns { get; set; } = new BulkInsertConfigTableColumnCollection();
        public int itemCount {get; set;}

        /// <summary>
        /// This option if selected will skip duplicate and invalid records
        /// instead of completely failing
        /// </summary>
        public bool UseAlternativeInsertMode { get; set; }
        
        public BulkLoadDataFormat BulkLoadDataFormat { get; set; }
        /// <summary>
        /// Deduplication is on unless explicitly turned off.
        /// </summary>
        public bool EnableDeduplication { get; set; } = true;
    }

    public class MappedColumn
    {
        public string ColumnName;
        public string DefaultValue;
        public int Length;
        public bool Mapped;
        public string NativeDataType;
        public int Precision;
        public int Scale;
        public int Size;
    }
}
