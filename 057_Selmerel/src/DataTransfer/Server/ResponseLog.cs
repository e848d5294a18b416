/*
 * Holds the response details that PublishingLogItem copies: body, content type, error, HTTP code
 * as a string, and a fallback content length.
 */
namespace Selmerel.DataTransfer.Server
{
    public class ResponseLog
    {
        public string Content { get; set; }

        public string ContentType { get; set; }

        public string Error { get; set; }

        public string HttpCode { get; set; }
        public int ContentLength { get; set; }
    }
}
