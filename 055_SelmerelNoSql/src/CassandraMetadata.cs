using Cassandra;
using Selmerel.Core;

namespace Selmerel.NoSql;

/// <summary>
/// Reads table descriptions from the cluster of a Cassandra connection, in the connection's keyspace.
/// </summary>
public static class CassandraMetadata
{
    /// <summary>
    /// The description of the table in the connection's keyspace, or null when the keyspace has no such table.
    /// </summary>
    public static TableMetadata GetTableMetadata(this DatabaseInfo dbInfo, string tableName)
    {
        return new CassandraConnection(dbInfo).Cluster.Metadata.GetTable(dbInfo.Keyspace, tableName);
    }

    /// <summary>
    /// The descriptions of the tables in the connection's keyspace; empty when the cluster has no such keyspace.
    /// </summary>
    public static IEnumerable<TableMetadata> GetTablesInKeyspace(this DatabaseInfo dbInfo)
    {
        return new CassandraConnection(dbInfo).Cluster.Metadata.GetKeyspace(dbInfo.Keyspace)?.GetTablesMetadata()
               ?? Enumerable.Empty<TableMetadata>();
    }
}
