/*
 * Lists the NoSQL connections deployed for the current user and wraps each one's info as DbInfo in
 * a shared NoSQL connection item, keyed by SharedConnectionName.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

public class NoSqlConnectionManager : BaseConnectionManager<DataFlowItemNoSqlSharedConnection>
{
    public NoSqlConnectionManager(FileContext fileContext) : base(fileContext)
    {
    }

    protected override IDictionary<string, DataFlowItemNoSqlSharedConnection> LoadCatalogConnections()
    {
        return SharedItemsProvider.GetDeployedNoSqlConnections(UserInfo).ToDictionary(item => item.SharedConnectionName,
            item => new DataFlowItemNoSqlSharedConnection() { DbInfo = item });
    }
}
