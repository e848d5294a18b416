/*
 * Turns a received multipart response into saved files or field values. IsResponseBuilt first
 * checks that every File field in the layout has a destination folder. It then pairs each incoming
 * file name with the record field at the same index and resolves a destination path for it. Each
 * path is recorded in MultipartDataList and in the field's DefaultValue, and the paths are joined
 * into the request context's DownloadPath. Only then does MultipartStreamExtractor read the
 * stream, choosing its strategy from the list just filled.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataTransfer.REST;

public class MultipartApiClientResponseBuilder
{
    public RestMultipartRequestContext MultipartRequestContext { get; set; }
    public Stream Stream { get; set; }
    public MultipartDataList MultipartDataList { get; set; }
    public RecordField[] RecordFields { get; set; }

    public MultipartApiClientResponseBuilder(RestMultipartRequestContext multipartContext, Stream stream,
        RecordField[] records)
    {
        MultipartRequestContext = multipartContext;
        Stream = stream;
        MultipartDataList = new();
        RecordFields = records;
    }

    /// <summary>
    /// Returns true whenever it completes; a File field without a destination folder raises
    /// TransferException before any name is processed.
    /// </summary>
    public bool IsResponseBuilt(string[] filenames)
    {
        ThrowIfFieldIsMissing();

        // ProcessFileNames must run before Extract, because the extractor decides between text,
        // file and zip handling from the field types collected here.
        MultipartRequestContext.DownloadPath = ProcessFileNames(filenames);
        MultipartStreamExtractor.Extract(this);
        return true;
    }

    private void ThrowIfFieldIsMissing()
    {
        var isAnyFieldEmpty = IsAnyFieldMissingInLayout();
        if (isAnyFieldEmpty)
        {
            throw new TransferException(Messages.FilePathNotSpecifiedForIncomingResponseFiles.Text);
        }
    }

    /// <summary>
    /// True when any field of type File has a null or empty DestinationFolder; Text fields need no
    /// folder.
    /// </summary>
    private bool IsAnyFieldMissingInLayout()
    {
        return RecordFields.Any(p =>
            p.MultipartFieldType == MultipartFieldType.File && string.IsNullOrEmpty(p.DestinationFolder));
    }

    /// <summary>
    /// File names and RecordFields are matched by index, so RecordFields must hold at least as many
    /// entries as filenames.
    /// </summary>
    private string ProcessFileNames(string[] filenames)
    {
        var pathString = string.Empty;

        for (var i = 0; i < filenames.Length; i++)
        {
            var resolvedFilePath = GetResolvedFilePath(RecordFields[i], filenames[i]);

            MultipartDataList.Add(new(resolvedFilePath, filenames[i], RecordFields[i].MultipartFieldType));
            // The entry just added is the last one, so this reads back its DestinationFilePath,
            // which MultipartData may have replaced with the bare file name.
            var lastDestinationFilePath = MultipartDataList.LastOrDefault()?.DestinationFilePath;
            
            // Log
            MultipartRequestContext.RestInvokerTraceWriter.DownloadedFileSavedTo(lastDestinationFilePath);

            RecordFields[i].DefaultValue = lastDestinationFilePath;
            // Example: paths "a" and "b" build "a,b," and RemoveLastChar drops the trailing comma
            // to give "a,b".
            pathString += lastDestinationFilePath + ",";
        }

        return pathString.RemoveLastChar();
    }

    private string GetResolvedFilePath(RecordField recordField, string filename)
    {
        return MultipartFilePathResolver.GetFilepath(recordField, filename, MultipartRequestContext.ItemData);
    }
}
