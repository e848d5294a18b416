using System;
using Newtonsoft.Json;

namespace Selmerel.Core.Files
{
    /// <summary>
    /// Serializable and carried through Newtonsoft.Json, which builds instances through the
    /// two-argument constructor.
    /// </summary>
    [Serializable]
    public class ListOptions
    {
        [JsonConstructor]
        public ListOptions(string folderPath, string pattern)
        {
            FolderPath = folderPath;
            Pattern = pattern;
        }

        public ListOptions(string folderPath, string pattern, ListOptions other)
        {
            FolderPath = folderPath;
            Pattern = pattern;
            OnlyDirectories = other.OnlyDirectories;
            IncludeDirectories = other.IncludeDirectories;
            IncludeRoot = other.IncludeRoot;
            Recursive = other.Recursive;
            FileName = other.FileName;
        }

        public string FolderPath { get; set; }

        public string Pattern { get; set; }

        public string FileName { get; set; }

        public bool OnlyDirectories { get; set; }

        /// <summary>
        /// Directories are included by default, so only setting this to false leaves them out.
        /// </summary>
        public bool IncludeDirectories { get; set; } = true;

        public bool Recursive { get; set; }

        public bool IncludeRoot { get; set; }

        /// <summary>
        /// Checks whether the item matches the list options.
        /// Directories match when directories are included or only directories are wanted;
        /// files match unless only directories are wanted.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool CheckListOptions(FSItem item)
        {
            // If this item is a directory and directories are included or only directories are wanted, then return true
            // OR if this item is a file and we do not want only directories, then return true
            return (item.IsDirectory && (IncludeDirectories || OnlyDirectories)) || (!item.IsDirectory && !OnlyDirectories);
        }
    }
}
