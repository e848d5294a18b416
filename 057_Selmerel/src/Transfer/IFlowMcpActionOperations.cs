/*
 * Client contract for MCP tool calls that inspect and edit a flow document: listing and searching
 * actions; adding or deleting actions, links and maps; renaming actions and setting their roles,
 * states, layouts, shared connections and parameters; verifying, auto-laying out, creating and
 * opening a flow. Each of its 22 methods returns Task<McpToolResponse>, so results come back as
 * tool responses rather than typed values.
 */
using System.Threading.Tasks;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts.AI.MCP;

namespace Selmerel.Transfer;

public interface IFlowMcpActionOperations : IMcpClientService, IMcpService
{
    Task<McpToolResponse> GetAvailableFlowActions(string flowPath);
    /// <summary>
    /// count defaults to 5 when the caller omits it.
    /// </summary>
    Task<McpToolResponse> SearchFlowActionsAsync(string queryText, int count = 5);
    /// <summary>
    /// Batch members like this one take an array of requests and put flowPath as the last argument.
    /// </summary>
    Task<McpToolResponse> AddActionsToFlow(CreateActionRequest[] createActionRequests, string flowPath);
    Task<McpToolResponse> AddMultipleLinksToFlow(FlowLink[] links, string flowPath);
    Task<McpToolResponse> VerifyFlow(string flowPath);
    Task<McpToolResponse> GetFlowDescriptor(string flowPath);
    Task<McpToolResponse> AutoLayoutFlowDiagram(string flowPath);
    Task<McpToolResponse> CreateNewFlow(string flowPath);
    Task<McpToolResponse> OpenFlowInIde(string flowPath);
    Task<McpToolResponse> DeleteMultipleLinksFromFlow(FlowLink[] links, string flowPath);
    Task<McpToolResponse> DeleteMultipleActionsFromFlow(string[] actionNames, string flowPath);
    /// <summary>
    /// This, RemoveLayoutElementsByPath, GetMultipleActionProperties and SetActionParameters take
    /// flowPath first, unlike the batch members, so positional arguments cannot be carried over
    /// between the two groups; layoutJson is passed as a JSON string.
    /// </summary>
    Task<McpToolResponse> ModifyFlowActionLayout(string flowPath, string actionName, string layoutJson);
    Task<McpToolResponse> RemoveLayoutElementsByPath(string flowPath, string actionName, string[] elementPaths);
    Task<McpToolResponse> DeleteMultipleMapsFromFlow(FlowMap[] maps, string flowPath);
    Task<McpToolResponse> AddMultipleMapsToFlow(FlowMap[] maps, string flowPath);
    Task<McpToolResponse> SetMultipleActionRoles(ActionRoleRequest[] actionRoles, string flowPath);
    Task<McpToolResponse> SetMultipleActionStates(ActionStateRequest[] actionStates, string flowPath);
    Task<McpToolResponse> GetMultipleActionProperties(string flowPath, string[] actionNames);
    Task<McpToolResponse> RenameMultipleActions(ActionRenameRequest[] actionRenames, string flowPath);
    Task<McpToolResponse> SetActionSharedConnectionName2(string actionName, string sharedConnectionName, string flowPath);
    /// <summary>
    /// Keyed by an action template name; this and SearchFlowActionsAsync are the only members that
    /// take no flowPath.
    /// </summary>
    Task<McpToolResponse> GetActionParameters(string actionTemplateName);
    Task<McpToolResponse> SetActionParameters(string flowPath, string actionName, ActionParameterValue[] parameters);
}
