// Stand-in for the SAP SQL Anywhere .NET data provider (Sap.Data.SQLAnywhere) (namespace Sap.Data.SQLAnywhere): its bulk copy, written from the calls this product makes.
// It is not the vendor's code. A bulk copy needs an open connection, which this stand-in never has.
using System.Data;

namespace Sap.Data.SQLAnywhere
{
    /// <summary>Bulk copy settings; the product casts its own flag values to this type.</summary>
    [Flags]
    public enum SABulkCopyOptions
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
    public class SABulkCopyColumnMapping
    {
        public SABulkCopyColumnMapping(string sourceColumn, string destinationColumn)
        {
            SourceColumn = sourceColumn;
            DestinationColumn = destinationColumn;
            SourceOrdinal = -1;
        }

        public SABulkCopyColumnMapping(int sourceColumnOrdinal, string destinationColumn)
        {
            SourceOrdinal = sourceColumnOrdinal;
            DestinationColumn = destinationColumn;
        }

        public string SourceColumn { get; }

        public int SourceOrdinal { get; }

        public string DestinationColumn { get; }
    }

    /// <summary>The column mappings of a bulk copy, in order.</summary>
    public class SABulkCopyColumnMappingCollection : System.Collections.ObjectModel.Collection<SABulkCopyColumnMapping>
    {
        public SABulkCopyColumnMapping Add(string sourceColumn, string destinationColumn)
        {
            var mapping = new SABulkCopyColumnMapping(sourceColumn, destinationColumn);
            Add(mapping);
            return mapping;
        }

        public SABulkCopyColumnMapping Add(int sourceColumnOrdinal, string destinationColumn)
        {
            var mapping = new SABulkCopyColumnMapping(sourceColumnOrdinal, destinationColumn);
            Add(mapping);
            return mapping;
        }
    }

    /// <summary>Loads rows into a table of the server that a connection points to.</summary>
    public class SABulkCopy : IDisposable
    {
        private readonly SAConnection _connection;

        public SABulkCopy(SAConnection connection, SABulkCopyOptions copyOptions)
            : this(connection, copyOptions, null)
        {
        }

        public SABulkCopy(SAConnection connection, SABulkCopyOptions copyOptions, SATransaction externalTransaction)
        {
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
            CopyOptions = copyOptions;
            Transaction = externalTransaction;
        }

        public SABulkCopyOptions CopyOptions { get; }

        public SATransaction Transaction { get; }

        public int BatchSize { get; set; }

        public int BulkCopyTimeout { get; set; } = 30;

        public string DestinationTableName { get; set; }

        public SABulkCopyColumnMappingCollection ColumnMappings { get; } = new SABulkCopyColumnMappingCollection();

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
