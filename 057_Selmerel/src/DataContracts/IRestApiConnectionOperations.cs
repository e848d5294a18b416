/*
 * Contract for creating a named shared REST API connection and listing the existing ones.
 */
using Selmerel.Core.AI.MCP;
namespace Selmerel.DataContracts;

public interface IRestApiConnectionOperations : Selmerel.DataContracts.AI.MCP.IMcpClientService
{
    Task<McpToolResponse> CreateSharedRestApiConnection(string connectionName);
    Task<McpToolResponse> ListSharedRestApiConnections();
}
