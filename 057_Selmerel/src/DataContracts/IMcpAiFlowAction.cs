using Selmerel.Core.AI.MCP;
namespace Selmerel.DataContracts;

/// <summary>
/// AI flow editing tools exposed to an agent (McpAiFlowActionOperations implements them).
/// </summary>
public interface IMcpAiFlowAction : Selmerel.DataContracts.AI.MCP.IMcpClientService
{
    Task<McpToolResponse> GetAvailableAiFlowActions(string searchString = null);
    Task<McpToolResponse> SearchAiFlowActionsAsync(string queryText, int count = 5);
    Task<McpToolResponse> GetAiFlowActionDetails(string actionTemplateName);
    Task<McpToolResponse> GetAiFlowActionTemplateDocumentation(string actionTemplateName);
    Task<McpToolResponse> AddActionsToAiFlow(string[] actionTemplateNames, string aiFlowPath);
    Task<McpToolResponse> AddMultipleLinks(Link[] links, string aiFlowPath);
    Task<McpToolResponse> VerifyAiFlow(string aiFlowPath);
    Task<McpToolResponse> GetSampleFlowDescriptors();
    Task<McpToolResponse> GetAiFlowDescriptor(string aiFlowPath);
    Task<McpToolResponse> AutoLayoutAiFlowDiagram(string aiFlowPath);
    Task<McpToolResponse> CreateNewAiFlow(string aiFlowPath);
    Task<McpToolResponse> OpenAiFlowInIDE(string aiFlowPath);
    Task<McpToolResponse> AddTemplateTextWithPythonCodeToAction(string aiFlowPath, string actionName, string templateText, string pythonCode);
    Task<McpToolResponse> AddPythonCodeToAction(string aiFlowPath, string actionName, string pythonCode);
    Task<McpToolResponse> AddTemplateTextToAction(string aiFlowPath, string actionName, string templateText);
    Task<McpToolResponse> AddToolsToAction(string aiFlowPath, string actionName, string[] tools);
    Task<McpToolResponse> DeleteMultipleLinks(Link[] links, string aiFlowPath);
    Task<McpToolResponse> DeleteMultipleActions(string[] actionNames, string aiFlowPath);
    Task<McpToolResponse> ModifyActionLayout(string aiFlowPath, string actionName, string layoutJson);
    Task<McpToolResponse> AddMultipleSwitches(string aiFlowPath, string actionName, string[] switchNames);
    Task<McpToolResponse> UpdateMultipleSwitches(string aiFlowPath, string actionName, SwitchUpdate[] switchUpdates);
    Task<McpToolResponse> DeleteMultipleSwitches(string aiFlowPath, string actionName, string[] switchNames);
    Task<McpToolResponse> AddMultipleConditions(string aiFlowPath, string actionName, Condition[] conditions);
    Task<McpToolResponse> UpdateMultipleConditions(string aiFlowPath, string actionName, Condition[] conditionUpdates);
    Task<McpToolResponse> DeleteMultipleConditions(string aiFlowPath, string actionName, string[] conditionNames);
    Task<McpToolResponse> ConfigureActionToExecuteExternalFile(string aiFlowPath, string actionName, string externalFilePath);
    Task<McpToolResponse> ConfigureLoopAction(string aiFlowPath, string actionName, LoopConfiguration configuration);
    Task<McpToolResponse> GetDefaultPythonCodeForAction(string aiFlowPath, string actionName);
}
