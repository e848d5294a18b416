/*
 * Plain data holder for one HTTP response's content, content type, error text, status code and
 * length.
 */
namespace Selmerel.Transfer.Server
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
