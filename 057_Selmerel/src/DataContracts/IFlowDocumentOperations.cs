using Selmerel.Core.AI.MCP;
namespace Selmerel.DataContracts;

/// <summary>
/// Flow document editing tools shared by the agent's workflow and dataflow tool sets
/// (FlowDocumentOperationsBase implements them).
/// </summary>
public interface IFlowDocumentOperations : Selmerel.DataContracts.AI.MCP.IMcpClientService
{
    Task<McpToolResponse> SearchMultipleFlowTaskActionsAsync(string[] queryTexts, string filePath = null, string templateType = null, int countPerQuery = 5);
    Task<McpToolResponse> VerifyFlowDocument(string filePath = null);
    Task<McpToolResponse> AutoLayoutFlowDiagram(string filePath = null);
    Task<McpToolResponse> AddActionToFlowDocument(string actionTemplateName, string flowDocumentPath = null, string actionName = null);
    Task<McpToolResponse> AddActionsToFlowDocument(string[] actionTemplateNames, string flowDocumentPath = null);
    Task<McpToolResponse> InsertActionBeforeInFlow(string actionTemplateName, string dataflowPath = null, string nextActionLayoutTreePath = null, string actionName = null);
    Task<McpToolResponse> InsertActionAfterInFlow(string actionTemplateName, string dataflowPath = null, string previousActionLayoutTreePath = null, string actionName = null);
    Task<McpToolResponse> RemoveActionFromFlowDocument(string actionName, string filePath = null);
    Task<McpToolResponse> ShowActionEditor(string actionName, string filePath = null);
    Task<McpToolResponse> ShowActionEditorWithFixedTemplate(string actionName, string filePath = null);
    Task<McpToolResponse> GetActionTemplateDocumentation(string actionTemplateName, string filePath = null);
    Task<McpToolResponse> GetActionLayoutStructure(string actionName, string flowFilePath = null);
    Task<McpToolResponse> GetActionItemDataProperties(string actionName, string workflowPath = null);
    Task<McpToolResponse> SetActionItemDataProperties(string actionName, (string propertyName, string newValue)[] propertyValues, string workflowPath = null);
    Task<McpToolResponse> GetPropertySchema(string actionName, string propertyName, string workflowPath = null);
}
