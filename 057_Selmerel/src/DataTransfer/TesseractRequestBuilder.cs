/*
 * Builds a Tesseract OCR request from converter parameters, fixing the pdftotext executable name
 * and taking the OCR resolution from the PDF converter options.
 */
using Selmerel.DataContracts.PythonServer;

namespace Selmerel.DataTransfer;

public class TesseractRequestBuilder : IConverterRequestBuilder
{
    public IModelConverterRequest BuildRequest(
        TextConverterRequestParameters parameters)
    {
        var request = new TesseractRequest()
        {
            SourceFilePath = parameters.InputFilePath, OutputFilePath = parameters.OutputFilePath,
            PdfToTextExePath = "pdftotext.exe", 
            OCRResolutionValue = parameters.ItemData.PDFConverterOptions.OCRResolutionValue, 
            ConnectionString = parameters.ConnectionString
        };
        return request;
    }
}
