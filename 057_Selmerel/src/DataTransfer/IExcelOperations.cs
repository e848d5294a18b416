using System.ComponentModel.DataAnnotations;
using Selmerel.Core.AI.MCP;

namespace Selmerel.DataTransfer;

/// <summary>
/// The file path is marked Required; a missing path is reported in the tool response.
/// </summary>
public interface IExcelOperations : Selmerel.DataContracts.AI.MCP.IMcpClientService
{
    /// <summary>
    /// Gets all the names of worksheets for a given Excel file path
    /// </summary>
    /// <param name="excelFilePath"></param>
    Task<McpToolResponse> GetWorksheetsNames([Required] string excelFilePath);
}
