/*
 * MCP client calls for the designer UI: show an error, a database info form, a file browser or web
 * connection dialog, undo or redo diagram changes, and fetch the active documents context. Each of
 * its seven methods returns Task<McpToolResponse>.
 */
using System.Threading.Tasks;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts.AI.MCP;

namespace Selmerel.Transfer;

public interface IMcpUtilitiesClient : IMcpClientService, IMcpService
{
    Task<McpToolResponse> ShowErrorToUser(string message, string caption);
    Task<McpToolResponse> ShowDatabaseInfoForm(string actionName, string workflowPath, string propertyName);
    Task<McpToolResponse> ShowFileBrowserDialog();
    Task<McpToolResponse> ShowWebConnectionDialog(string actionName, string workflowPath, string propertyName);
    /// <summary>
    /// count sets how many diagram changes are undone or redone in one call.
    /// </summary>
    Task<McpToolResponse> UndoMultipleDiagramChanges(int count);
    Task<McpToolResponse> RedoMultipleDiagramChanges(int count);
    Task<McpToolResponse> GetClientActiveDocumentsContext();
}
