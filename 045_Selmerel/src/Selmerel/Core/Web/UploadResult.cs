/*
 * Value type grouping a file name and a size with a response string.
 */
namespace Selmerel.Core.Web
{
    public struct UploadResult
    {
        public string FileName { get; set; }
        public long FileSize { get; set; }
        public string Response { get; set; }
    }
}
