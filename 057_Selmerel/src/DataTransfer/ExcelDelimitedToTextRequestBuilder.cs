/*
 * Builds an Excel or delimited-file-to-text request from the input path and the item's Excel
 * converter options.
 */
using Selmerel.DataContracts.PythonServer;
using Selmerel.DataTransfer;

namespace Selmerel.DataTransfer;

public class ExcelDelimitedToTextRequestBuilder : IConverterRequestBuilder
{
    public bool RequiresPythonPath => false;
    public bool IsAPythonServerRequest => false;

    public IModelConverterRequest BuildRequest(
        TextConverterRequestParameters parameters)
    {
        // Every option is read through ItemData.ExcelConverterOptions, so both must be set. No
        // output path or connection string is copied onto this request.
        var request = new ExcelDelimitedFileToTextRequest()
        {
            SourceFilePath = parameters.InputFilePath,
            WorkSheetName = parameters.ItemData.ExcelConverterOptions.WorkSheetName,
            SpaceBetweenExcelColumns = parameters.ItemData.ExcelConverterOptions.SpaceBetweenExcelColumns,
            BlankLinesBeforeEndOfFile = parameters.ItemData.ExcelConverterOptions.BlankLinesBeforeEndOfFile,
            TabSize = parameters.ItemData.ExcelConverterOptions.TabSize
        };

        return request;
    }
}
