using Selmerel.Core.AI.MCP;
namespace Selmerel.DataContracts;

/// <summary>
/// Test tools that build reference dataflows through the dataflow tools (DataflowActionOperationsMCPTester implements them).
/// </summary>
public interface IMcpDataflowActionMCPTester : Selmerel.DataContracts.AI.MCP.IMcpClientService
{
    Task<McpToolResponse> TestCreateSimpleFlow();
    Task<McpToolResponse> TestRemoveActionsFromFlow();
    Task<McpToolResponse> TestRoute();
    Task<McpToolResponse> TestSort();
    Task<McpToolResponse> TestAggregate();
    Task<McpToolResponse> TestLookup();
    Task<McpToolResponse> TestMetaTransforms();
    Task<McpToolResponse> TestFileLookup();
    Task<McpToolResponse> TestDataQualityRule();
}
