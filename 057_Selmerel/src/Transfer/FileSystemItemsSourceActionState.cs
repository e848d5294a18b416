/*
 * Settings for listing file system items: a path, a filter and two search flags.
 */
namespace Selmerel.Transfer;

public class FileSystemItemsSourceActionState
{
    public string FilePath { get; set; } = string.Empty;

    public string Filter { get; set; }

    public bool SearchInSubdirectories { get; set; }

    public bool ShowDirectories { get; set; }
}
