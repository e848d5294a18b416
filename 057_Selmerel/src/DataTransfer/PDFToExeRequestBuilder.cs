/*
 * Maps parameters to a PDFToExeRequest whose source is CloudFilePath rather than InputFilePath,
 * giving the extractor as the bare name pdftotext.exe.
 */
using Selmerel.DataContracts.PythonServer;

namespace Selmerel.DataTransfer;

public class PDFToExeRequestBuilder : IConverterRequestBuilder
{
    public IModelConverterRequest BuildRequest(TextConverterRequestParameters parameters)
    {
        var request = new PDFToExeRequest
        {
            SourceFilePath = parameters.CloudFilePath,
            OutputFilePath = parameters.OutputFilePath,
            PdfToTextExePath = "pdftotext.exe",
            ConnectionString = parameters.ConnectionString
        };

        return request;
    }
}
