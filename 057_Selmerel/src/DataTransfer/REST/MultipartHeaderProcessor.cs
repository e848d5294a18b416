/*
 * Reads file names and a stream size from an HTTP response's headers. The constructor flattens
 * response and content headers into one name/value list. GetFileNames prefers a "FileNames" header
 * split on commas and falls back to the file name in Content-Disposition, also split on commas. It
 * returns null when neither header is present. GetStreamSizeFromHeader parses the "Stearm-Size"
 * header.
 */
using Rebex.Mime.Headers;
using RestSharp;

namespace Selmerel.DataTransfer.REST;

public class MultipartHeaderProcessor
{
    private readonly List<NameValuePair> _headers;

    public MultipartHeaderProcessor(HttpResponseMessage response)
    {
        // Content headers such as Content-Disposition stand apart from the response headers; a
        // header sent more than once reads as its values joined by commas.
        _headers = response.Headers.Concat(response.Content.Headers)
            .Select(header => new NameValuePair(header.Key, string.Join(",", header.Value))).ToList();
    }

    public string[] GetFileNames()
    {
        // The fallback happens only when no FileNames header exists, since Split never returns
        // null; an empty FileNames header yields one empty name instead.
        var filenames = ProcessFileNamesHeader() ?? ProcessContentDispositionHeader();
        return filenames;
    }

    private string[] ProcessContentDispositionHeader()
    {
        var contentDispositionHeader = GetContentDispositionHeader();

        return contentDispositionHeader != null ? GetFilesNamesFromCDHeader(contentDispositionHeader) : null;
    }

    private string[] ProcessFileNamesHeader()
    {
        var fileNamesHeader = GetFileNamesHeader();

        return fileNamesHeader != null ? GetFilesNames(fileNamesHeader) : null;
    }

    /// <summary>
    /// Example: the value "a.txt, b.txt" yields "a.txt" and " b.txt"; spaces after commas are not
    /// trimmed.
    /// </summary>
    private string[] GetFilesNames(NameValuePair header)
    {
        // Get FileNames from the FileNames header if present

        var filenames = header.Value.Split(",");
        return filenames;
    }

    private string[] GetFilesNamesFromCDHeader(NameValuePair header)
    {
        // The header value is trimmed before parsing, and the null-conditional split returns null
        // when no file name is parsed.
        var contendDispotionHeader = new ContentDisposition(header.Value.Trim());
        var filenames = contendDispotionHeader.FileName?.Split(",");
        return filenames;
    }

    private NameValuePair GetContentDispositionHeader()
    {
        // Header names are compared with exact, case-sensitive equality, and only the first match
        // is used.
        return _headers.Where(header => header.Name == "Content-Disposition")
            .FirstOrDefault();
    }

    private NameValuePair GetFileNamesHeader()
    {
        return _headers.Where(header => header.Name == "FileNames").FirstOrDefault();
    }

    public long GetStreamSizeFromHeader()
    {
        var header = _headers.Where(header => header.Name == "Stearm-Size").FirstOrDefault();
        // A missing header gives a null value, which TryParse rejects, so absent, non-numeric or
        // overflowing values all return 0.
        if (!long.TryParse(header?.Value, out var streamSize))
        {
            return 0;
        }

        return streamSize;
    }
}
