/*
 * Builds layouts from a table, a file, or a SQL or AQL query on a named connection, and lists that
 * connection's tables.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface ISourceLayoutProvider
    {
        ILayout GetDbTableLayout(string connection, TableInfo tableInfo);

        ILayout GetFileLayout(FileReadInfo info);

        ILayout GetSqlQueryLayout(string connection, string sql);

        ILayout GetAqlQueryLayout(string connection, string aql);

        IEnumerable<TableInfo> GetTables(string connectionName);
    }
}
