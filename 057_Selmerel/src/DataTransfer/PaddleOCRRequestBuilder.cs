/*
 * Maps parameters to a PaddleOCRRequest and adds the OCR resolution from the item's PDF converter
 * options; PDFConverterOptions must be non-null or building throws NullReferenceException.
 */
using Selmerel.DataContracts.PythonServer;

namespace Selmerel.DataTransfer;

internal class PaddleOCRRequestBuilder : IConverterRequestBuilder
{
    public IModelConverterRequest BuildRequest(TextConverterRequestParameters parameters)
    {
        var request = new PaddleOCRRequest
        {
            SourceFilePath = parameters.InputFilePath,
            OutputFilePath = parameters.OutputFilePath,
            PdfToTextExePath = "pdftotext.exe",
            OCRResolutionValue = parameters.ItemData.PDFConverterOptions.OCRResolutionValue,
            ConnectionString = parameters.ConnectionString
        };

        return request;
    }
}
