// Stand-in for the schema description classes of the DataStax C# driver for Apache Cassandra (namespace
// Cassandra), which no registry serves; written from the calls this product makes. It is not the vendor's
// code. The classes hold what they are given: keyspaces, tables, columns, their CQL types and key roles.

namespace Cassandra
{
    /// <summary>The CQL type of a column, with the protocol's type codes.</summary>
    public enum ColumnTypeCode
    {
        Custom = 0x0000,
        Ascii = 0x0001,
        Bigint = 0x0002,
        Blob = 0x0003,
        Boolean = 0x0004,
        Counter = 0x0005,
        Decimal = 0x0006,
        Double = 0x0007,
        Float = 0x0008,
        Int = 0x0009,
        Text = 0x000A,
        Timestamp = 0x000B,
        Uuid = 0x000C,
        Varchar = 0x000D,
        Varint = 0x000E,
        Timeuuid = 0x000F,
        Inet = 0x0010,
        Date = 0x0011,
        Time = 0x0012,
        SmallInt = 0x0013,
        TinyInt = 0x0014,
        Duration = 0x0015,
        List = 0x0020,
        Map = 0x0021,
        Set = 0x0022,
        Udt = 0x0030,
        Tuple = 0x0031
    }

    /// <summary>The role of a column in its table's primary key.</summary>
    public enum KeyType
    {
        None = 0,
        Partition = 1,
        Clustering = 2,
        SecondaryIndex = 3
    }

    /// <summary>The element types of a collection or tuple column.</summary>
    public interface IColumnInfo
    {
    }

    public class ListColumnInfo : IColumnInfo
    {
        public ColumnTypeCode ValueTypeCode { get; set; }

        public IColumnInfo ValueTypeInfo { get; set; }
    }

    public class SetColumnInfo : IColumnInfo
    {
        public ColumnTypeCode KeyTypeCode { get; set; }

        public IColumnInfo KeyTypeInfo { get; set; }
    }

    public class MapColumnInfo : IColumnInfo
    {
        public ColumnTypeCode KeyTypeCode { get; set; }

        public IColumnInfo KeyTypeInfo { get; set; }

        public ColumnTypeCode ValueTypeCode { get; set; }

        public IColumnInfo ValueTypeInfo { get; set; }
    }

    public class TupleColumnInfo : IColumnInfo
    {
        public TupleColumnInfo()
        {
        }

        public TupleColumnInfo(IEnumerable<ColumnDesc> elements)
        {
            Elements.AddRange(elements);
        }

        public List<ColumnDesc> Elements { get; } = new List<ColumnDesc>();
    }

    /// <summary>A column's name and CQL type.</summary>
    public class ColumnDesc
    {
        public string Name { get; set; }

        public ColumnTypeCode TypeCode { get; set; }

        public IColumnInfo TypeInfo { get; set; }
    }

    /// <summary>A column of a query result.</summary>
    public class CqlColumn : ColumnDesc
    {
    }

    /// <summary>A column of a table, with its role in the primary key.</summary>
    public class TableColumn : CqlColumn
    {
        public KeyType KeyType { get; set; }
    }

    /// <summary>A table's name and columns.</summary>
    public class TableMetadata
    {
        public TableMetadata(string name, TableColumn[] tableColumns)
        {
            Name = name;
            TableColumns = tableColumns ?? Array.Empty<TableColumn>();
        }

        public string Name { get; }

        public TableColumn[] TableColumns { get; }
    }

    /// <summary>A keyspace and its tables.</summary>
    public class KeyspaceMetadata
    {
        private readonly Dictionary<string, TableMetadata> _tables = new Dictionary<string, TableMetadata>();

        public KeyspaceMetadata(string name, IEnumerable<TableMetadata> tables)
        {
            Name = name;
            foreach (var table in tables ?? Enumerable.Empty<TableMetadata>())
            {
                _tables[table.Name] = table;
            }
        }

        public string Name { get; }

        /// <summary>The table of that name, or null when the keyspace has none.</summary>
        public TableMetadata GetTableMetadata(string tableName)
        {
            return tableName != null && _tables.TryGetValue(tableName, out var table) ? table : null;
        }

        public IEnumerable<TableMetadata> GetTablesMetadata()
        {
            return _tables.Values;
        }
    }

    /// <summary>The schema of a cluster: its keyspaces.</summary>
    public class Metadata
    {
        private readonly Dictionary<string, KeyspaceMetadata> _keyspaces = new Dictionary<string, KeyspaceMetadata>();

        public Metadata(IEnumerable<KeyspaceMetadata> keyspaces)
        {
            foreach (var keyspace in keyspaces ?? Enumerable.Empty<KeyspaceMetadata>())
            {
                _keyspaces[keyspace.Name] = keyspace;
            }
        }

        /// <summary>The keyspace of that name, or null when the cluster has none.</summary>
        public KeyspaceMetadata GetKeyspace(string keyspace)
        {
            return keyspace != null && _keyspaces.TryGetValue(keyspace, out var metadata) ? metadata : null;
        }

        /// <summary>The table of that keyspace and name, or null when there is none.</summary>
        public TableMetadata GetTable(string keyspace, string tableName)
        {
            return GetKeyspace(keyspace)?.GetTableMetadata(tableName);
        }
    }
}
