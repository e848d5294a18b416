/*
 * Supplies OleDb column-schema restrictions that filter by table name only, leaving the first two
 * positions null.
 */
using Selmerel.Core;
using System.Data;

namespace Selmerel.Database;

public class AccessDbProviderOleDb(IDbProviderDriver driver) : AccessDbProvider(driver)
{
    public override string[] GetColumnListRestrictions(IDbConnection connection, DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        return [default, default, tableInfo.Name];
    }
}
