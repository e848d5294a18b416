/*
 * Supplies layouts from a connection plus table info or a statement. Database tables and SQL or
 * AQL queries are resolved by relative path, and cache tables by absolute connection.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IAtlSourceLayoutProvider
    {
        ILayout GetDbTableLayoutByRelativePath(string connection, TableInfo tableInfo);

        ILayout GetCacheLayoutByAbsoluteConnection(string connection, TableInfo tableInfo);

        ILayout GetSqlQueryLayoutByRelativePath(string connection, string statement);

        ILayout GetAqlQueryLayoutByRelativePath(string connection, string statement);
    }
}
