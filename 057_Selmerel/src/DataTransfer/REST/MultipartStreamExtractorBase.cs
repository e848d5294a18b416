/*
 * Base for the multipart extractors. The constructor takes the builder's request context, stream,
 * data list and fields into protected properties, so a subclass works on the list object and
 * stream held by the builder. ExtractFromStream does nothing here; each subclass overrides it.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

public class MultipartStreamExtractorBase
{
    protected RestMultipartRequestContext MultipartRequestContext { get; set; }
    protected Stream Stream { get; set; }
    protected MultipartDataList MultipartDataList { get; set; }
    protected RecordField[] RecordFields { get; set; }

    protected MultipartStreamExtractorBase(MultipartApiClientResponseBuilder multipartContext)
    {
        MultipartRequestContext = multipartContext.MultipartRequestContext;
        Stream = multipartContext.Stream;
        MultipartDataList = multipartContext.MultipartDataList;
        RecordFields = multipartContext.RecordFields;
    }

    /// <summary>
    /// MultipartZipStreamExtractor passes this to CPFileStream.CreateRead for its temporary zip
    /// file.
    /// </summary>
    protected void DeleteTempFile(string tempFilePath)
    {
        FilePath.DeleteFileIfExists(tempFilePath);
    }

    public virtual void ExtractFromStream()
    {
    }
}
