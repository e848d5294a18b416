// Stand-in for the DataDirect Connect for ADO.NET Oracle data provider (namespace DDTek.Oracle): its bulk copy, written from the calls this product makes.
// It is not the vendor's code. A bulk copy needs an open connection, which this stand-in never has.
using System.Data;

namespace DDTek.Oracle
{
    /// <summary>Bulk copy settings; the product casts its own flag values to this type.</summary>
    [Flags]
    public enum OracleBulkCopyOptions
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
    public class OracleBulkCopyColumnMapping
    {
        public OracleBulkCopyColumnMapping(string sourceColumn, string destinationColumn)
        {
            SourceColumn = sourceColumn;
            DestinationColumn = destinationColumn;
            SourceOrdinal = -1;
        }

        public OracleBulkCopyColumnMapping(int sourceColumnOrdinal, string destinationColumn)
        {
            SourceOrdinal = sourceColumnOrdinal;
            DestinationColumn = destinationColumn;
        }

        public string SourceColumn { get; }

        public int SourceOrdinal { get; }

        public string DestinationColumn { get; }
    }

    /// <summary>The column mappings of a bulk copy, in order.</summary>
    public class OracleBulkCopyColumnMappingCollection : System.Collections.ObjectModel.Collection<OracleBulkCopyColumnMapping>
    {
        public OracleBulkCopyColumnMapping Add(string sourceColumn, string destinationColumn)
        {
            var mapping = new OracleBulkCopyColumnMapping(sourceColumn, destinationColumn);
            Add(mapping);
            return mapping;
        }

        public OracleBulkCopyColumnMapping Add(int sourceColumnOrdinal, string destinationColumn)
        {
            var mapping = new OracleBulkCopyColumnMapping(sourceColumnOrdinal, destinationColumn);
            Add(mapping);
            return mapping;
        }
    }

    /// <summary>Loads rows into a table of the server that a connection points to.</summary>
    public class OracleBulkCopy : IDisposable
    {
        private readonly OracleConnection _connection;

        public OracleBulkCopy(OracleConnection connection, OracleBulkCopyOptions copyOptions)
            : this(connection, copyOptions, null)
        {
        }

        public OracleBulkCopy(OracleConnection connection, OracleBulkCopyOptions copyOptions, OracleTransaction externalTransaction)
        {
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
            CopyOptions = copyOptions;
            Transaction = externalTransaction;
        }

        public OracleBulkCopyOptions CopyOptions { get; }

        public OracleTransaction Transaction { get; }

        public int BatchSize { get; set; }

        public int BulkCopyTimeout { get; set; } = 30;

        public string DestinationTableName { get; set; }

        public OracleBulkCopyColumnMappingCollection ColumnMappings { get; } = new OracleBulkCopyColumnMappingCollection();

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
