/*
 * Chooses a request builder for an input file from its extension and the item's converter
 * settings, then builds the request. Builders is a fixed table keyed by model-name strings, so a
 * resolved type becomes a builder by dictionary lookup, and an unknown name throws
 * NotSupportedException. PDFs take their own path: unless OCR is forced, a local scanned check
 * picks plain PdfToText or the configured OCR model. Other file types go through
 * ResolveConverterType, and a PaddleOCR result is replaced by Tesseract.
 */
using Selmerel.DataContracts.PythonServer;
using Selmerel.Transfer;
using Selmerel.Transfer.Debug_and_Test;
using Selmerel.DataTransfer;


namespace Selmerel.DataTransfer;

public static class TextConverterFactory
{
    /// <summary>
    /// Extensions include the leading dot and are lower case, and callers lower-case before lookup.
    /// The sets are disjoint, so each extension matches exactly one arm of ResolveConverterType.
    /// </summary>
    internal static readonly HashSet<string> TextFileExtensions = new() { ".doc",".docx",".txt" };
    internal static readonly HashSet<string> PdfFileExtensions = new() { ".pdf" };
    internal static readonly HashSet<string> ImageFileExtensions = new() { ".jpg", ".png",".jpeg" };
    internal static readonly HashSet<string> AudioFileExtensions = new() { ".mp3",".wav",".ogg",".flac",".aac",".mp4" };
    internal static readonly HashSet<string> HtmlFileExtensions = new() { ".html", ".htm", ".xhtml" };
    internal static readonly HashSet<string> MarkdownFileExtensions = new() { ".md", ".markdown", ".mkd", ".mkdn", ".mdwn", ".mdown" };
    internal static readonly HashSet<string> ExcelFileExtensions = new() { ".xls", ".xlsx",".csv" };

    /// <summary>
    /// Keys are enum member names produced by ToString, and the default comparer is case-sensitive,
    /// so a resolved type string must match a member name exactly.
    /// </summary>
    private static readonly Dictionary<string, IConverterRequestBuilder> Builders = new()
    {
        { TextConverterModels.TextractOCR.ToString(), new AwsTextractRequestBuilder() },
        { TextConverterModels.PaddleOCR.ToString(), new PaddleOCRRequestBuilder() },
        { TextConverterModels.TesseractOCR.ToString(), new TesseractRequestBuilder() },
        { TextConverterModels.GoogleOCR.ToString(), new GoogleOcrRequestBuilder() },
        { TextConverterModels.CustomOCRApi.ToString(), new CustomOcrApiRequestBuilder() },
        { SpeechToTextModels.Whisper.ToString(), new WhisperRequestBuilder() },
        { SpeechToTextModels.DefaultSpeechToText.ToString(), new DefaultSpeechToTextRequestBuilder() },
        { SpeechToTextModels.GoogleSpeechToText.ToString(), new GoogleSpeechToTextRequestBuilder() },
        { SpeechToTextModels.AssemblyAi.ToString(), new AssemblyAiRequestBuilder() },
        { HTMLMDToTextModels.HtmlMdToText.ToString(), new DefaultHTMLToTextRequestBuilder() },
#pragma warning disable
        { RegularTextConverterModels.PdfToText.ToString(), new PDFToExeRequestBuilder() },
        { RegularTextConverterModels.DefaultFileConverter.ToString(), new DefaultFileToTextRequestBuilder() },
        { RegularTextConverterModels.ExcelDelimitedFileToText.ToString(), new ExcelDelimitedToTextRequestBuilder() },
#pragma warning restore
    };

    public static IModelConverterRequest GetConverterRequest(TextConverterRequestParameters parameters)
    {
        // ConverterType is required even for non-PDF inputs, so an image or audio file also throws
        // here when no OCR model is selected.
        if (parameters.ItemData == null ||
            string.IsNullOrWhiteSpace(parameters.ItemData.PDFConverterOptions.ConverterType))
            throw new ArgumentException("Please select a model in text converter property grid.");

        // Lower-casing lets 'Report.PDF' match '.pdf'.
        var extension = Path.GetExtension(parameters.InputFilePath).ToLower();

        if (PdfFileExtensions.Contains(extension))
            return HandlePdfRequest(parameters).Result;

        var converterType = ResolveConverterType(extension, parameters.ItemData);
        // Only non-PDF types get this substitution; a PDF can still resolve to the PaddleOCR
        // builder through HandlePdfRequest.
        if (converterType == TextConverterModels.PaddleOCR.ToString())
            converterType = TextConverterModels.TesseractOCR.ToString();

        return BuildRequest(converterType, parameters);
    }

    /// <summary>
    /// Unlike GetConverterRequest, this skips the ItemData check and the scanned test. A PDF
    /// resolves to ConverterType when ForceOCR is set and to TextConverterModel otherwise, never to
    /// PdfToText.
    /// </summary>
    public static IConverterRequestBuilder GetConverterBuilder(string filePath,
        DataflowItemDataTextConverter itemdata)
    {
        var extension = Path.GetExtension(filePath).ToLower();
        var converterType = ResolveConverterType(extension, itemdata);

        if (converterType == TextConverterModels.PaddleOCR.ToString())
            converterType = TextConverterModels.TesseractOCR.ToString();

        return GetBuilder(converterType);
    }

    private static string ResolveConverterType(string extension, DataflowItemDataTextConverter itemdata)
    {
        // Examples: '.png' gives the configured TextConverterModel, '.docx' gives
        // DefaultFileConverter, and both '.md' and '.html' give HtmlMdToText. '.csv' gives
        // ExcelDelimitedFileToText, while '.zip' or an empty extension throws
        // NotSupportedException.
        return extension switch
        {
            var e when PdfFileExtensions.Contains(e) =>
                itemdata.PDFConverterOptions.ForceOCR
                    ? itemdata.PDFConverterOptions.ConverterType
                    : itemdata.PDFConverterOptions.TextConverterModel.ToString(),

            var e when ImageFileExtensions.Contains(e) =>
                itemdata.PDFConverterOptions.TextConverterModel.ToString(),

            var e when TextFileExtensions.Contains(e) =>
                RegularTextConverterModels.DefaultFileConverter.ToString(),

            var e when AudioFileExtensions.Contains(e) =>
                itemdata.SpeechConverterOptions.SpeechToTextModel.ToString(),

            var e when HtmlFileExtensions.Contains(e) =>
                HTMLMDToTextModels.HtmlMdToText.ToString(),

            var e when MarkdownFileExtensions.Contains(e) =>
                HTMLMDToTextModels.HtmlMdToText.ToString(),

            var e when ExcelFileExtensions.Contains(e) =>
                RegularTextConverterModels.ExcelDelimitedFileToText.ToString(),

            _ => throw new NotSupportedException($"File type {extension} is not supported.")
        };
    }

    private static async Task<IModelConverterRequest> HandlePdfRequest(
        TextConverterRequestParameters parameters)
    {
        var checkRequest = CheckPDFTypeRequestBuilder.BuildRequest(
            parameters.CloudFilePath, parameters.ConnectionString);
        
        // Trace: ForceOCR true uses ConverterType as it stands. ForceOCR false with IsScanned
        // false gives PdfToText, served by PDFToExeRequestBuilder. ForceOCR false with IsScanned
        // true gives the configured TextConverterModel. The scan check reads the local input path,
        // not the cloud path.
        var converterType = parameters.ItemData.PDFConverterOptions.ForceOCR
            ? parameters.ItemData.PDFConverterOptions.ConverterType
            : !CheckPdfTypeLocally(parameters.InputFilePath)
                ? RegularTextConverterModels.PdfToText.ToString()
                : parameters.ItemData.PDFConverterOptions.TextConverterModel.ToString();

        return BuildRequest(converterType, parameters);
    }

    private static IModelConverterRequest BuildRequest(string converterType,
        TextConverterRequestParameters parameters)
    {
        var builder = GetBuilder(converterType);
        var request = builder.BuildRequest(parameters);
        
        return request;
    }
    /// <summary>
    /// An unknown or empty name throws NotSupportedException with the name in its message.
    /// </summary>
    private static IConverterRequestBuilder GetBuilder(string converterType)
    {
        if (Builders.TryGetValue(converterType, out var builder))
            return builder;

        throw new NotSupportedException($"Model type {converterType} is not supported.");
    }

    private static bool CheckPdfTypeLocally(string filePath)
    {
        // Its result decides between PdfToText and the configured OCR model in HandlePdfRequest.
        return AtlFunctionsQA.IsScanned(filePath);
    }
}
