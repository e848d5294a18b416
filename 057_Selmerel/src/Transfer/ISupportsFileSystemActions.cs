/*
 * Resolved path, directory visibility, subdirectory search and filter options for file system
 * actions.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface ISupportsFileSystemActions
    {
        FilePath FilePathResolved { get; set; }

        bool ShowDirectories { get; set; }

        bool SearchInSubdirectories { get; set; }

        string Filter { get; set; }
    }
}
