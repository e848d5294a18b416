/*
 * Keeps the API browser view in line with changes in the project tree. A move removes the item's
 * API tree and, for a capi file, records the new path in ApiFilePathToLoad. Renaming a capi file
 * refreshes whatever depends on it. A delete or an exclusion removes the API tree for each item by
 * its path. All other notifications return true and do nothing.
 */
using System;
using Selmerel.Core;
using Selmerel.Versioning;
using Selmerel.IDE;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Project Observer which handles project unloading event
    /// </summary>
    public class BrowserProjectObserver : IProjectObserver
    {
        private readonly ApiBrowsersControlWPF _View;

        public BrowserProjectObserver(ApiBrowsersControlWPF control)
        {
            _View = control;
        }

        /// <summary>
        /// Reads Project.Current on every access, so the observer always resolves paths against the
        /// project that is current at that moment.
        /// </summary>
        private Project Project => Project.Current;

        /// <summary>
        /// The extension comparison ignores case, so a file whose extension differs only in letter
        /// case still counts as a capi file.
        /// </summary>
        public bool IsCapiFile(string path)
        {
            return string.Compare(FilePath.GetExtension(path), FileType.Capi.GetExtention(), StringComparison.OrdinalIgnoreCase) == 0;
        }

        public bool IsDepConfigFile(string path)
        {
            return string.Compare(FilePath.GetExtension(path), FileType.DepConfig.GetExtention(), StringComparison.OrdinalIgnoreCase) == 0;
        }

        #region IProjectObserver Members

        public bool Moved(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer)
        {
            // The tree is removed using the previous container. The new path is recorded only when
            // something was actually removed and the item is a capi file.
            var removed = _View.RemoveApiTree(item, previousContainer);
            var path = Project.GetPath(item);

            if (removed && IsCapiFile(path))
                _View.ApiFilePathToLoad = path;

            return true;
        }

        public bool Modified(ProjectItem item)
        {
            return true;
        }

        public bool SuspendAutoSave { get; set; }

        public bool Opened(ProjectItemFile item)
        {
            return true;
        }

        public bool Closed(ProjectItemFile item)
        {
            return true;
        }

        public bool Saved(ProjectItemFile item)
        {
            return true;
        }

        public bool Renamed(ProjectItem item, ProjectItemFolder container, string previousName)
        {
            // A rename of a non-capi item succeeds without doing anything. For a capi file the
            // result is whatever the view's refresh of dependents returns.
            return !IsCapiFile(item.Name) || RefreshRenameDependents(item, container, previousName);
        }

        private bool RefreshRenameDependents(ProjectItem item, ProjectItemFolder container, string previousName)
        {
            // The old path is rebuilt from the container and the previous name, because the item
            // itself already carries its new name.
            var oldPath = FilePath.Combine(Project.GetPath(container), previousName);
            var newPath = Project.GetPath(item);
            return _View.RefreshRenameDepdents(oldPath, newPath);
        }

        public bool Added(ProjectItem[] items, ProjectItemFolder container)
        {
            return true;
        }

        public bool Deleted(ProjectItem[] items, ProjectItemFolder container)
        {
            foreach (var item in items)
            {
                // Each path is built from the container path and the item's name, then handed to
                // the view, which removes the API tree under that path.
                var path = FilePath.Combine(Project.GetPath(container), item.Name);
                _View.RemoveApiTree(path);
            }

            return true;
        }

        public bool Excluded(ProjectItem[] item, ProjectItemFolder container)
        {
            // An exclusion is handled exactly like a deletion, so an excluded item's API tree is
            // removed as well.
            return Deleted(item, container);
        }

        public bool Unexcluded(ProjectItem[] item, ProjectItemFolder container)
        {
            return true;
        }

        public bool StatusChanged(ProjectItem[] items, ProjectItemFolder container)
        {
            return true;
        }

        public void ProjectChanged(Project newProject)
        {
        }

        public void CheckAdd(ProjectItemFolder container, string[] itemsToAdd)
        {

        }

        public void CheckDelete(ProjectItem[] items)
        {

        }

        public void CheckRename(ProjectItem item)
        {

        }

        public bool ProjectClosing()
        {
            return true;
        }

        #endregion
    }
}
