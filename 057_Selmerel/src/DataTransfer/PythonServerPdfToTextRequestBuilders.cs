/*
 * Builds the requests for PDF type checks and for the Textract, Google and custom API converters.
 * The Textract and Google builders first copy paths and options from the converter parameters.
 * They then look up the shared cloud connection named in the PDF converter options and attach its
 * credentials. When no connection or authentication is found, they fall back to an empty signature
 * or key instead of throwing. The custom API builder sends only the paths and an API flow
 * location.
 */
using Selmerel.DataContracts.PythonServer;
using Selmerel.Core;
using Selmerel.Core.RestApi;

namespace Selmerel.DataTransfer;

public static class CheckPDFTypeRequestBuilder
{
    /// <summary>
    /// Only the path and the optional connection string are set; the other request members keep
    /// their defaults.
    /// </summary>
    public static CheckPDFTypeRequest BuildRequest(string filePath, string? connectionString = null) =>
        new() { SourceFilePath = filePath, ConnectionString = connectionString };
}

public class AwsTextractRequestBuilder : IConverterRequestBuilder
{
    public IModelConverterRequest BuildRequest(
        TextConverterRequestParameters parameters)
    {
        var request = new AWSTextractRequest()
        {
            SourceFilePath = parameters.InputFilePath,
            OutputFilePath = parameters.OutputFilePath,
            PdfToTextExePath = "pdftotext.exe",
            OCRResolutionValue = parameters.ItemData.PDFConverterOptions.OCRResolutionValue,
            ConnectionString = parameters.ConnectionString
        };
        
        // A null connection or a missing AuthenticationInfo leads to the default
        // AwsSignatureAuthInfo below rather than to an exception.
        var sdActivityAction = CloudActionExtractor.GetCloudAction(
            parameters.Context, 
            parameters.ItemData.PDFConverterOptions.SharedConnectionText);
        
        request.AwsSignature = sdActivityAction?.AuthenticationInfo?.AwsSignature ?? new AwsSignatureAuthInfo();

        return request;
    }
}

public class GoogleOcrRequestBuilder : IConverterRequestBuilder
{
    public bool RequiresPythonPath => false;
    public bool IsAPythonServerRequest => true;
    public IModelConverterRequest BuildRequest(
        TextConverterRequestParameters parameters)
    {
        var request = new GoogleOcrRequest
        {
            SourceFilePath = parameters.InputFilePath,
            OutputFilePath = parameters.OutputFilePath,
            PdfToTextExePath = "pdftotext.exe",
            CloudOutputPath = parameters.CloudOutputPath,
            ConnectionString = parameters.ConnectionString,
            ApplyRotationCorrection = parameters.RotationCorrection
        };

        var googleApi = CloudActionExtractor.GetCloudAction(parameters.Context, parameters.ItemData.PDFConverterOptions.SharedConnectionText);
        // Same fallback as Textract: without a resolved connection, the request carries an empty
        // EncryptedString.
        request.GoogleApiKey = googleApi?.AuthenticationInfo?.ApiKeyValue ?? new EncryptedString();

        return request;
    }
}

public class CustomOcrApiRequestBuilder : IConverterRequestBuilder
{
    public bool RequiresPythonPath => false;
    public bool IsAPythonServerRequest => false;
    public IModelConverterRequest BuildRequest(
        TextConverterRequestParameters parameters)
    {
        // A missing ApiFlowPath becomes an empty string rather than null. Unlike the other
        // builders here, this one sets no connection string.
        var request = new CustomOcrApiRequest
        {
            SourceFilePath = parameters.InputFilePath,
            OutputFilePath = parameters.OutputFilePath,
            ApiFlowPath = parameters.ItemData.PDFConverterOptions.ApiFlowPath?.UncPath ?? string.Empty,
        };
        
        return request;
    }
}
