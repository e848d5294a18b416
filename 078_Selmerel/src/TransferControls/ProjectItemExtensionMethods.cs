/*
 * Turns project items into file-system paths through the current project controller. Paths of
 * removed items are rebuilt from the container's path plus the item name. The two folder overloads
 * collect the files beneath folder items, recursively for removed items and top-level only for
 * present ones, for use by the search index observer.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Versioning;

namespace Selmerel.TransferControls
{
    static class ProjectItemExtensionMethods
    {
        internal static string GetItemPath(this ProjectItem item)
        {
            // Returns an empty string when the controller is not a ProjectController or no project
            // is open.
            return (JaldaLinContext.ProjectController as ProjectController)?.Project?.GetPath(item) ?? string.Empty;
        }

        internal static string GetDeletedItemPath(this ProjectItem container, string itemName)
        {
            var containerItemPath = container.GetItemPath();
            return FilePath.Combine(containerItemPath, itemName);
        } 

        internal static List<string> GetFileNamesFromFolders(this ProjectItem[] items, ProjectItemFolder container)
        {
            var result = new List<string>();

            foreach (var item in items)
            {
                try
                {
                    // Lists files in every subdirectory. An item whose path cannot be listed adds
                    // nothing, because its exception is swallowed and the loop moves on.
                    result = result.Concat(FilePath.GetFiles(container.GetDeletedItemPath(item.Name), null, SearchOption.AllDirectories)).ToList();
                }
                catch { }
            }

            return result;
        }

        internal static List<string> GetFileNamesFromFolders(this ProjectItem[] items)
        {
            var result = new List<string>();

            foreach (var item in items)
            {
                try
                {
                    // Only files directly inside each item's path are listed, not those in
                    // subfolders; listing failures are skipped the same way.
                    result = result.Concat(FilePath.GetFiles(item.GetItemPath(), null, SearchOption.TopDirectoryOnly)).ToList();
                }
                catch { }
            }

            return result;
        } 
    }    
}
