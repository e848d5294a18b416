using System.ComponentModel.DataAnnotations;
using Selmerel.Core.AI.MCP;
namespace Selmerel.DataContracts;

/// <summary>
/// Data prep tools acting on the open data prep document (DataPrepOperations implements them).
/// </summary>
public interface IDataPrepMcpOperations : Selmerel.DataContracts.AI.MCP.IMcpClientService
{
    Task<McpToolResponse> ReplaceAtlScriptInDocument([Required] string updatedAtlScript);
    Task<McpToolResponse> PreviewAtlScript(int? commandIndex = null);
    Task<McpToolResponse> RunDataprepFlow();
    Task<McpToolResponse> GetCurrentAtlScript();
    Task<McpToolResponse> GetMetaInformationForDataset([Required] string datasetName, int? commandIndex = null);
    Task<McpToolResponse> GetSelectedCommandInformation();
    Task<McpToolResponse> UpdateCommandSelection([Required] int index);
    Task<McpToolResponse> ListAvailableDataSources();
    Task<McpToolResponse> GetTableNamesForDatabaseConnection([Required] string relativeConnectionName);
    Task<McpToolResponse> GetTableMetadataForDatabaseTable([Required] string relativeConnectionName, [Required] string tableName);
    Task<McpToolResponse> GetDataStatistics(int commandIndex = -1);
    Task<McpToolResponse> GetCurrentPreviewedCommandInfo();
}
