/*
 * Holds shared REST API connections by name; GetRestApiConnection returns an untyped object, and
 * GetApiConnectInfo returns the connect details.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer
{
    public interface ISharedRestApiConnectionManager
    {
        Dictionary<string, DataflowItemDataSharedRestApiConnection> RestApiConnections { get; }

        object GetRestApiConnection(string name);

        RestApiConnectInfo GetApiConnectInfo(string connectionName);
    }
}
