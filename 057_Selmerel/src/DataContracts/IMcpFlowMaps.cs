using Selmerel.Core.AI.MCP;
using Selmerel.Transfer;
namespace Selmerel.DataContracts;

/// <summary>
/// Map tools for flow documents (FlowMapOperation implements them).
/// </summary>
public interface IMcpFlowMaps : Selmerel.DataContracts.AI.MCP.IMcpClientService
{
    Task<McpToolResponse> GetMaps(string searchString);
    Task<McpToolResponse> GetMapFromSource(string sourcePath);
    Task<McpToolResponse> AddMapToFlow(string sourcePath, string destinationPath, MapValueType mapValueType = MapValueType.Value);
    Task<McpToolResponse> AddMapsToFlow((string SourceFieldName, string DestinationFieldName)[] sourceDestinationPairs);
    Task<McpToolResponse> AutoMapBetweenActions(string sourcePath, string destinationPath);
    Task<McpToolResponse> AddMapBetweenFlowDocumentActions(string startActionName, string endActionName, string filePath, string mapName = null, string description = null);
    Task<McpToolResponse> GetUnmappedFields(string actionName);
    Task<McpToolResponse> GetMapsBetweenActions(string sourceAction, string destinationAction);
    Task<McpToolResponse> ValidateMappings(string sourceAction, string destinationAction);
}
