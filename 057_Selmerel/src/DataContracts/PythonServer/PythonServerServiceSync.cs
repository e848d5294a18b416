/*
 * Blocking front end to PythonServerService. Each method validates or builds a request, calls the
 * async counterpart and waits on it with GetAwaiter().GetResult(), so exceptions reach the caller
 * unwrapped rather than as AggregateException. All calls share one CancellationTokenSource. The
 * inner service is created with a null config.
 */
using Selmerel.DataTransfer;

namespace Selmerel.DataContracts.PythonServer;

public class PythonServerServiceSync
{
    private readonly PythonServerService _asyncService;
    /// <summary>
    /// Not reset in this class: once CancelOperation runs, every later call on this instance also
    /// gets the cancelled token.
    /// </summary>
    private readonly CancellationTokenSource _cancellationTokenSource;

    public PythonServerServiceSync()
    {
        _asyncService = new PythonServerService(null);
        _cancellationTokenSource = new CancellationTokenSource();
    }

    private CancellationToken CancellationToken => _cancellationTokenSource.Token;

    public string CrawlWebsite(CrawlWebsiteRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        return _asyncService.CrawlWebsiteAsync(request, CancellationToken).GetAwaiter().GetResult();
    }

    public string SplitText(SplitTextRequest request, string method, Dictionary<string, string>? headers = null)
    {
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(request.SplitOptions);
        // The caller's request is changed in place: SplitMethod is overwritten with the method
        // argument before sending.
        request.SplitOptions.SplitMethod = method;
        return _asyncService.SplitTextAsync(request, CancellationToken, headers).GetAwaiter().GetResult();
    }

    public string CheckPdfType(CheckPDFTypeRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        // This call takes no token, so CancelOperation has no effect on it.
        return _asyncService.CheckPdfType(request).GetAwaiter().GetResult();
    }

    public void CreatePdfUsingAnnotations(string annotationsJson, string outputFilePath, string converterType)
    {
        ArgumentNullException.ThrowIfNull(annotationsJson);
        ArgumentNullException.ThrowIfNull(outputFilePath);
        ArgumentNullException.ThrowIfNull(converterType);

        var request = new TextToPdfRequest
        {
            Text = annotationsJson,
            OutputFilePath = outputFilePath,
            ConverterType = converterType
        };

        _asyncService.CreatePdfUsingAnnotationsAsync(request, CancellationToken).GetAwaiter().GetResult();
    }

    public void SavePagesAsImages(string sourceFilePath, string outputDirectory)
    {
        ArgumentNullException.ThrowIfNull(sourceFilePath);
        ArgumentNullException.ThrowIfNull(outputDirectory);
        // The output directory travels in the request's TempDirectory field.
        var request = new ModelConverterRequestBase { SourceFilePath = sourceFilePath, TempDirectory = outputDirectory };
        ArgumentNullException.ThrowIfNull(request);
        _asyncService.SavePagesAsImages(request, CancellationToken).GetAwaiter().GetResult();
    }

    public string ExtractTextFromOCRedPdf(string filePath, string outputDirectory)
    {
        ArgumentNullException.ThrowIfNull(filePath);
        ArgumentNullException.ThrowIfNull(outputDirectory);
        var request = new PDFToExeRequest{ SourceFilePath = filePath, TempDirectory = outputDirectory};
        return _asyncService.ExtractTextFromOCRedPdf(request, CancellationToken).GetAwaiter().GetResult();
    }

    public string FileToText(FileConverterRequest request, Dictionary<string, string>? headers = null)
    {
        ArgumentNullException.ThrowIfNull(request);
        return _asyncService.FileToTextAsync(request, CancellationToken, headers).GetAwaiter().GetResult();
    }

    public void CancelOperation()
    {
        // Cancels in-flight calls that hold the token and also applies to any call made
        // afterwards.
        _cancellationTokenSource.Cancel();
    }
}
