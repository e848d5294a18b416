// Stand-in for the SAP HANA client for .NET (Sap.Data.Hana) (namespace Sap.Data.Hana): its bulk copy, written from the calls this product makes.
// It is not the vendor's code. A bulk copy needs an open connection, which this stand-in never has.
using System.Data;

namespace Sap.Data.Hana
{
    /// <summary>Bulk copy settings; the product casts its own flag values to this type.</summary>
    [Flags]
    public enum HanaBulkCopyOptions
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
    public class HanaBulkCopyColumnMapping
    {
        public HanaBulkCopyColumnMapping(string sourceColumn, string destinationColumn)
        {
            SourceColumn = sourceColumn;
            DestinationColumn = destinationColumn;
            SourceOrdinal = -1;
        }

        public HanaBulkCopyColumnMapping(int sourceColumnOrdinal, string destinationColumn)
        {
            SourceOrdinal = sourceColumnOrdinal;
            DestinationColumn = destinationColumn;
        }

        public string SourceColumn { get; }

        public int SourceOrdinal { get; }

        public string DestinationColumn { get; }
    }

    /// <summary>The column mappings of a bulk copy, in order.</summary>
    public class HanaBulkCopyColumnMappingCollection : System.Collections.ObjectModel.Collection<HanaBulkCopyColumnMapping>
    {
        public HanaBulkCopyColumnMapping Add(string sourceColumn, string destinationColumn)
        {
            var mapping = new HanaBulkCopyColumnMapping(sourceColumn, destinationColumn);
            Add(mapping);
            return mapping;
        }

        public HanaBulkCopyColumnMapping Add(int sourceColumnOrdinal, string destinationColumn)
        {
            var mapping = new HanaBulkCopyColumnMapping(sourceColumnOrdinal, destinationColumn);
            Add(mapping);
            return mapping;
        }
    }

    /// <summary>Loads rows into a table of the server that a connection points to.</summary>
    public class HanaBulkCopy : IDisposable
    {
        private readonly HanaConnection _connection;

        public HanaBulkCopy(HanaConnection connection, HanaBulkCopyOptions copyOptions)
            : this(connection, copyOptions, null)
        {
        }

        public HanaBulkCopy(HanaConnection connection, HanaBulkCopyOptions copyOptions, HanaTransaction externalTransaction)
        {
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
            CopyOptions = copyOptions;
            Transaction = externalTransaction;
        }

        public HanaBulkCopyOptions CopyOptions { get; }

        public HanaTransaction Transaction { get; }

        public int BatchSize { get; set; }

        public int BulkCopyTimeout { get; set; } = 30;

        public string DestinationTableName { get; set; }

        public HanaBulkCopyColumnMappingCollection ColumnMappings { get; } = new HanaBulkCopyColumnMappingCollection();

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
