/*
 * A concrete SQL Server provider that sets the SqlServer provider type, turns off array insert and
 * uses its own order of column list restrictions.
 */
using System.Data;
using Selmerel.Core;

namespace Selmerel.Database
{
    public class SqlDbProviderDDTek : SqlDbProviderBase
    {
        public SqlDbProviderDDTek(IDbProviderDriver driver)
            : base(driver)
        {
            _ProviderType = DataProviderType.SqlServer;
            Name = "SQL Server";

            CanRead = true;
            CanWrite = true;
            SupportsBulkInsert = true;
            SupportsArrayInsert = false;
            CurrentDateSql = "SELECT GETDATE()";
            CurrentDateFunction = "GETDATE()";
        }

        public override string[] GetColumnListRestrictions(IDbConnection connection, DatabaseInfo info, TableInfo tableInfo)
        {
            // The order is schema, table, then null; the schema comes from the connection's
            // DatabaseInfo, not from tableInfo, and an empty schema becomes null.
            return new string[] { string.IsNullOrEmpty(info.Schema) ? null : info.Schema, tableInfo.Name, null };
        }
    }
}
