// Stand-in for the DataDirect Connect for ADO.NET DB2 data provider (namespace DDTek.DB2): its bulk copy, written from the calls this product makes.
// It is not the vendor's code. A bulk copy needs an open connection, which this stand-in never has.
using System.Data;

namespace DDTek.DB2
{
    /// <summary>Bulk copy settings; the product casts its own flag values to this type.</summary>
    [Flags]
    public enum DB2BulkCopyOptions
    {
        Default = 0,
        KeepIdentity = 1,
        CheckConstraints = 2,
        TableLock = 4,
        KeepNulls = 8,
        FireTriggers = 16,
        UseInternalTransaction = 32
    }

    /// <summary>Maps one source column (by name or ordinal) to a destination column.</summary>
    public class DB2BulkCopyColumnMapping
    {
        public DB2BulkCopyColumnMapping(string sourceColumn, string destinationColumn)
        {
            SourceColumn = sourceColumn;
            DestinationColumn = destinationColumn;
            SourceOrdinal = -1;
        }

        public DB2BulkCopyColumnMapping(int sourceColumnOrdinal, string destinationColumn)
        {
            SourceOrdinal = sourceColumnOrdinal;
            DestinationColumn = destinationColumn;
        }

        public string SourceColumn { get; }

        public int SourceOrdinal { get; }

        public string DestinationColumn { get; }
    }

    /// <summary>The column mappings of a bulk copy, in order.</summary>
    public class DB2BulkCopyColumnMappingCollection : System.Collections.ObjectModel.Collection<DB2BulkCopyColumnMapping>
    {
        public DB2BulkCopyColumnMapping Add(string sourceColumn, string destinationColumn)
        {
            var mapping = new DB2BulkCopyColumnMapping(sourceColumn, destinationColumn);
            Add(mapping);
            return mapping;
        }

        public DB2BulkCopyColumnMapping Add(int sourceColumnOrdinal, string destinationColumn)
        {
            var mapping = new DB2BulkCopyColumnMapping(sourceColumnOrdinal, destinationColumn);
            Add(mapping);
            return mapping;
        }
    }

    /// <summary>Loads rows into a table of the server that a connection points to.</summary>
    public class DB2BulkCopy : IDisposable
    {
        private readonly DB2Connection _connection;

        public DB2BulkCopy(DB2Connection connection, DB2BulkCopyOptions copyOptions)
            : this(connection, copyOptions, null)
        {
        }

        public DB2BulkCopy(DB2Connection connection, DB2BulkCopyOptions copyOptions, DB2Transaction externalTransaction)
        {
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
            CopyOptions = copyOptions;
            Transaction = externalTransaction;
        }

        public DB2BulkCopyOptions CopyOptions { get; }

        public DB2Transaction Transaction { get; }

        public int BatchSize { get; set; }

        public int BulkCopyTimeout { get; set; } = 30;

        public string DestinationTableName { get; set; }

        public DB2BulkCopyColumnMappingCollection ColumnMappings { get; } = new DB2BulkCopyColumnMappingCollection();

        public void WriteToServer(DataTable table)
        {
            ArgumentNullException.ThrowIfNull(table);
            RequireOpenConnection();
        }

        public void WriteToServer(IDataReader reader)
        {
            ArgumentNullException.ThrowIfNull(reader);
            RequireOpenConnection();
        }

        public void Close()
        {
        }

        public void Dispose() => Close();

        private void RequireOpenConnection()
        {
            if (string.IsNullOrEmpty(DestinationTableName))
            {
                throw new InvalidOperationException("DestinationTableName has not been set.");
            }

            if (_connection.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("WriteToServer requires an open connection; the connection's current state is closed.");
            }
        }
    }
}
