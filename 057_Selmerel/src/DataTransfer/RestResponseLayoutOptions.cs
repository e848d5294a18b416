/*
 * Flags choosing which parts of a REST response go into the response layout; by default only the
 * content length, the content as a string and the response headers are included.
 */
namespace Selmerel.DataTransfer
{
    public class RestResponseLayoutOptions
    {
        public bool IncludeStatusCode { get; set; } = false;
        public bool IncludeRawBytes { get; set; } = false;
        public bool IncludeResponseUrl { get; set; } = false;
        public bool IncludeHttpStatusDescription { get; set; } = false;
        public bool IncludeContentType { get; set; } = false;
        public bool IncludeContentEncoding { get; set; } = false;
        public bool IncludeContentLength { get; set; } = true;
        public bool IncludeContentAsString { get; set; } = true;
        public bool IncludeRawRequest { get; set; } = false;
        public bool IncludeResponseHeaders { get; set; } = true;
    }
}
