using Selmerel.Core.AI.MCP;
namespace Selmerel.DataContracts;

/// <summary>
/// Shared database connection tools (DatabaseConnectionOperations implements them).
/// </summary>
public interface IDatabaseConnectionOperations : Selmerel.DataContracts.AI.MCP.IMcpClientService
{
    Task<McpToolResponse> CreateSharedDatabaseConnection(string? connectionName = null);
    Task<McpToolResponse> ListSharedDatabaseConnections();
    Task<McpToolResponse> ListSharedDatabaseConnectionPaths();
    Task<McpToolResponse> GetTableNamesFromSharedConnection(string sharedConnectionName, string? schemaFilter = null);
}
