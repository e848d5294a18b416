/*
 * A list of file uploads, with a shortcut that builds an entry from its four values and appends
 * it.
 */
using System.Collections.Generic;

namespace Selmerel.Core
{
    public class FileUploadList : List<FileUpload>
    {
        public void Add(string key, string path, string accessPermission, int timeToLive)
        {
            var fileUpload = new FileUpload
            {
                KeyName = key,
                Path = path,
                AccessPermission = accessPermission,
                TimeToLiveHours = timeToLive
            };
            // Resolves to the inherited List.Add, because the argument is a FileUpload.
            Add(fileUpload);
        }
    }
}
