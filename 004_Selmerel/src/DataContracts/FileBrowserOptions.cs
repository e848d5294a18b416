/*
 * Carries the settings for a file or directory browse request: allowed and preferred file types,
 * usage, context, starting paths, and whether several items may be chosen.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

public class FileBrowserOptions
{
    public FileType[] FileTypes { get; set; }
    public FileUsage Usage { get; set; }
    public string FilePath { get; set; }
    public IFileContext Context { get; set; }
    public string DirectoryDefaultTag { get; set; }
    public bool IsDirectory { get; set; }
    public FileType PriorityFileType { get; set; }
    public string DirectoryPath { get; set; }
    public bool MultiSelect { get; set; }
}
