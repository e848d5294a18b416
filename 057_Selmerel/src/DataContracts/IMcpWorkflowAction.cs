using Selmerel.Core.AI.MCP;
namespace Selmerel.DataContracts;

/// <summary>
/// Workflow editing tools exposed to an agent; every call returns an McpToolResponse instead of
/// throwing, so callers must inspect the response for failure.
/// </summary>
public interface IMcpWorkflowAction : IFlowDocumentOperations
{
    /// <summary>
    /// Adds a typed link between two actions.
    /// </summary>
    Task<McpToolResponse> AddLinkBetweenActionsWithType(string startActionName, string endActionName, string workflowPath, string linkType = "Normal");

    /// <summary>
    /// Gets all available link types that can be used between actions.
    /// </summary>
    Task<McpToolResponse> GetAvailableLinkTypes();

    /// <summary>
    /// Adds a normal (success) link between two actions.
    /// </summary>
    Task<McpToolResponse> AddLinkBetweenActions(string startActionName, string endActionName, string workflowPath);

    /// <summary>
    /// Adds an error link between two actions.
    /// </summary>
    Task<McpToolResponse> AddErrorLinkBetweenActions(string startActionName, string endActionName, string workflowPath);

    /// <summary>
    /// Adds multiple typed links between actions in batch.
    /// </summary>
    Task<McpToolResponse> AddLinksBetweenActionsWithTypes((string startActionName, string endActionName, string linkType)[] actionPairs, string workflowPath);

    /// <summary>
    /// Adds multiple links between actions in batch.
    /// </summary>
    Task<McpToolResponse> AddLinksBetweenActions((string startActionName, string endActionName)[] actionPairs, string workflowPath, string linkType = "Normal");

    /// <summary>
    /// The workflowPath argument picks the target document on each call, so several workflows can
    /// be edited in one session without switching state.
    /// </summary>
    Task<McpToolResponse> GetWorkflowDescriptor(string workflowPath);
    Task<McpToolResponse> CreateNewWorkflow(string workflowPath);
    Task<McpToolResponse> OpenWorkflowInIDE(string workflowPath);
    Task<McpToolResponse> SetDataflowPathForAction(string actionName, string dataflowPath, string workflowPath);
}
