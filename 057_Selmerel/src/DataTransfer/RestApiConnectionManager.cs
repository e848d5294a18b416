/*
 * Lists the REST API connections deployed for the current user, wrapping each as ApiConnectInfo in
 * a shared REST API connection keyed by SharedConnectionName.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataSharedRestApiConnection = Selmerel.DataTransfer.REST.DataflowItemDataSharedRestApiConnection;

namespace Selmerel.DataTransfer;

public class RestApiConnectionManager : BaseConnectionManager<DataflowItemDataSharedRestApiConnection>
{
    public RestApiConnectionManager(FileContext fileContext) : base(fileContext)
    {
    }

    protected override IDictionary<string, DataflowItemDataSharedRestApiConnection> LoadCatalogConnections()
    {
        return SharedItemsProvider.GetDeployedRestApiConnections(UserInfo).ToDictionary(item => item.SharedConnectionName,
            item => new DataflowItemDataSharedRestApiConnection() { ApiConnectInfo = item });
    }
}
