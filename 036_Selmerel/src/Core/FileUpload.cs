/*
 * Describes a file to upload: a key name, a path, an access permission and a lifetime in hours.
 */
namespace Selmerel.Core
{
    public class FileUpload
    {
        public string KeyName { get; set; }
        public string Path { get; set; }
        public string AccessPermission { get; set; }
        public int TimeToLiveHours { get; set; }
    }
}
