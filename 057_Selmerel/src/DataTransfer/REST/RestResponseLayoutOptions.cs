/*
 * Holds flags for which parts of an HTTP response go into a response layout. Content as string,
 * response headers and content length start on, and every other flag starts off.
 */
namespace Selmerel.DataTransfer.REST;

public class RestResponseLayoutOptions
{
    public bool IncludeStatusCode { get; set; }
    public bool IncludeRawBytes { get; set; }
    public bool IncludeResponseUrl { get; set; }
    public bool IncludeHttpStatusDescription { get; set; }
    public bool IncludeContentAsString { get; set; } = true;
    public bool IncludeResponseHeaders { get; set; } = true;
    public bool IncludeContentType { get; set; }
    public bool IncludeContentEncoding { get; set; }
    public bool IncludeContentLength { get; set; } = true;
    public bool SaveDownloadedFilesAsUnique { get; set; }
    public bool IncludeRawRequest { get; set; }
}
