// Stand-in for the DataDirect Connect for ADO.NET common bulk load classes (namespace DDTek.Data.Common): its bulk copy, written from the calls this product makes.
// It is not the vendor's code. A bulk copy needs an open connection, which this stand-in never has.
using System.Data;
using System.Data.Common;

namespace DDTek.Data.Common
{
    /// <summary>Bulk copy settings; the product casts its own flag values to this type.</summary>
    [Flags]
    public enum DbBulkCopyOptions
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
    public class DbBulkCopyColumnMapping
    {
        public DbBulkCopyColumnMapping(string sourceColumn, string destinationColumn)
        {
            SourceColumn = sourceColumn;
            DestinationColumn = destinationColumn;
            SourceOrdinal = -1;
        }

        public DbBulkCopyColumnMapping(int sourceColumnOrdinal, string destinationColumn)
        {
            SourceOrdinal = sourceColumnOrdinal;
            DestinationColumn = destinationColumn;
        }

        public string SourceColumn { get; }

        public int SourceOrdinal { get; }

        public string DestinationColumn { get; }
    }

    /// <summary>The column mappings of a bulk copy, in order.</summary>
    public class DbBulkCopyColumnMappingCollection : System.Collections.ObjectModel.Collection<DbBulkCopyColumnMapping>
    {
        public DbBulkCopyColumnMapping Add(string sourceColumn, string destinationColumn)
        {
            var mapping = new DbBulkCopyColumnMapping(sourceColumn, destinationColumn);
            Add(mapping);
            return mapping;
        }

        public DbBulkCopyColumnMapping Add(int sourceColumnOrdinal, string destinationColumn)
        {
            var mapping = new DbBulkCopyColumnMapping(sourceColumnOrdinal, destinationColumn);
            Add(mapping);
            return mapping;
        }
    }

    /// <summary>Loads rows into a table of the server that a connection points to.</summary>
    public class DbBulkCopy : IDisposable
    {
        private readonly DbConnection _connection;

        public DbBulkCopy(DbConnection connection, DbBulkCopyOptions copyOptions)
            : this(connection, copyOptions, null)
        {
        }

        public DbBulkCopy(DbConnection connection, DbBulkCopyOptions copyOptions, DbTransaction externalTransaction)
        {
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
            CopyOptions = copyOptions;
            Transaction = externalTransaction;
        }

        public DbBulkCopyOptions CopyOptions { get; }

        public DbTransaction Transaction { get; }

        public int BatchSize { get; set; }

        public int BulkCopyTimeout { get; set; } = 30;

        public string DestinationTableName { get; set; }

        public DbBulkCopyColumnMappingCollection ColumnMappings { get; } = new DbBulkCopyColumnMappingCollection();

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
