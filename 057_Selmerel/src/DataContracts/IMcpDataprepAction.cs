using Selmerel.Core.AI.MCP;
namespace Selmerel.DataContracts;

/// <summary>
/// Data prep action search tools (DataprepActionOperations implements them).
/// </summary>
public interface IMcpDataprepAction : Selmerel.DataContracts.AI.MCP.IMcpClientService
{
    Task<McpToolResponse> SearchDataprepActionsAsync(string queryText, int count = 5);
    Task<McpToolResponse> SearchDataprepSourceActionsAsync(string queryText, int count = 5);
    Task<McpToolResponse> SearchDataprepTransformationActionsAsync(string queryText, int count = 5);
    Task<McpToolResponse> SearchDataprepDestinationActionsAsync(string queryText, int count = 5);
}
