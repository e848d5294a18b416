/*
 * Base class for file commands that exposes the current item as a ProjectItemFile and builds an
 * item's path relative to the project root by walking its parents.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Versioning;

namespace Selmerel.TransferControls;

internal abstract class ProjectExplorerFileCommandBase : ProjectExplorerCommandBase
{
    protected ProjectItemFile File => CurrentItem as ProjectItemFile;

    protected string GetRelativePath(ProjectItem item)
    {
        // A null item, or the root item with no parent, gives an empty string. Each level below
        // the root appends its own Name.
        return item?.Parent == null ? string.Empty : FilePath.Combine(GetRelativePath(item.Parent), item.Name);
    }
}
