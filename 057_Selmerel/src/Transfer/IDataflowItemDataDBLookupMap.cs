/*
 * Settings for a database lookup map: table, return column, database info, where clause and input
 * parameters. It also holds the detached state, a layout-rebuild flag, and connection keep-open
 * options.
 */
using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    public interface IDataflowItemDataDBLookupMap
    {
        bool NeedsRebuildingLayout { get; set; }
        List<string> InputParameters { get; }
        TableInfo TableInfo { get; set; }
        string ReturnColumnName { get; set; }
        DatabaseInfo DbInfo { get; set; }
        bool KeepDatabaseConnectionsOpen { get; set; }
        bool IsDetached { get; set; }
        string WhereClause { get; set; }
        int NumberOfConnectionsToKeepOpen { get; set; }
    }
}
