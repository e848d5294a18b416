/*
 * Holds shared MCP connections by name; GetMcpConnection returns an untyped object, and
 * GetMcpConnectInfo returns the connect details.
 */
using Selmerel.DataContracts.AI.MCP;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public interface ISharedMcpConnectionManager
{
    Dictionary<string, DataflowItemDataSharedMcpConnection> McpConnections { get; }

    object GetMcpConnection(string name);

    McpConnectInfo GetMcpConnectInfo(string connectionName);
}
