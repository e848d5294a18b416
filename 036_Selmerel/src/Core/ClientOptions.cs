/*
 * Settings bag of five client feature switches; each starts as true until a caller sets it to
 * false.
 */
namespace Selmerel.Core
{
    public class ClientOptions
    {
        public bool UseServerFunctionList { get; set; } = true;
        public bool UseServerDbAgent { get; set; } = true;
        public bool UseServerPreview { get; set; } = true;
        public bool UseServerFileSystemAgent { get; set; } = true;
        public bool UseSelmerelFileBrowser { get; set; } = true;
    }
}
