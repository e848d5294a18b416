/*
 * Exposes an MCP tool that lists the worksheet names in an Excel workbook. The path is checked
 * first for an Excel file type and then for existence, and only then are the sheets read through
 * ExcelLayout and formatted as text. Every exception, including the validation ones thrown here,
 * becomes an error response, and the returned Task is already completed.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.DataTransfer;
using Selmerel.Transfer;
using RequiredAttribute = System.ComponentModel.DataAnnotations.RequiredAttribute;

namespace Selmerel.TransferFlowUI;

public class ExcelOperations : McpServiceBase, IExcelOperations
{
    public Guid ClientId { get; set; }

    public override string ServiceName => "Excel Operations Service";
    public override string Category => "Excel";

    [McpTool(autoTrack: true)]
    public Task<McpToolResponse> GetWorksheetsNames([Required] string excelFilePath)
    {
        try
        {
            var fileType = excelFilePath.GetFileType();
            // The four Excel types fall through to the same break; any other type throws.
            switch (fileType)
            {
                case Core.FileType.Excel:
                case Core.FileType.Xlsx:
                case Core.FileType.Xlsb:
                case Core.FileType.Xlsm:
                    break;
                default:
                    // this is a specific error that LLM can understand to refine the operation if possible.
                    throw new Core.CPException(
                        $"Unsupported file type: {fileType}. Only Excel formats (.xls, .xlsx, .xlsb, .xlsm) are allowed.");
            }
            // This runs after the type check, so a missing file with a non-Excel extension is
            // reported as an unsupported type.
            var nonExistentFilePath = !Core.FilePath.FileExists(excelFilePath);
            if (nonExistentFilePath)
            {
                throw new Core.CPException(
                    "Filepath does not exists: " + excelFilePath);
            }
            
            var sheets = ExcelLayout.EnumerateSheets(excelFilePath, null);
            // For example, sheets "A" and "B" give a count of 2, then "Sheets:" with each name on
            // its own line.
            var response = $"Excel File Path: {excelFilePath}" + Environment.NewLine +
                                   $"Available Sheets Count: {sheets.Count()}" + Environment.NewLine +
                                   $"Sheets: {Environment.NewLine}{string.Join(Environment.NewLine, sheets)}";
            
            return Task.FromResult(BuildSuccessResponse(response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }
}
