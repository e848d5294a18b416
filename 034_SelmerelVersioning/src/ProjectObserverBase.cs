/*
 * Observer base whose handlers all do nothing. Every bool notification returns true and every
 * Check method is empty, so a subclass overrides only the events it needs. Project reads the
 * shared Project.Current on each access, so it follows whichever project is current rather than
 * one captured at construction. SuspendAutoSave is a plain settable flag with no logic here.
 */
using Selmerel.Core;

namespace Selmerel.Versioning
{
    public class ProjectObserverBase : DisposableBase, IProjectObserver
    {
        protected Project Project => Versioning.Project.Current;
        
        public virtual bool Added(ProjectItem[] items, ProjectItemFolder container) => true;
        
        public bool SuspendAutoSave { get; set; }
        
        public virtual bool Deleted(ProjectItem[] items, ProjectItemFolder container) => true;

        public virtual bool Saved(ProjectItemFile item) => true;
        
        public virtual bool Renamed(ProjectItem item, ProjectItemFolder container, string previousName) => true;

        public virtual bool Moved(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer) => true;

        public virtual bool Excluded(ProjectItem[] item, ProjectItemFolder container) => true;

        public virtual bool Unexcluded(ProjectItem[] item, ProjectItemFolder container) => true;

        public virtual bool StatusChanged(ProjectItem[] item, ProjectItemFolder container) => true;

        public virtual void ProjectChanged(Project newProject)
        {
        }

        public virtual bool ProjectClosing() => true;

        public virtual void CheckAdd(ProjectItemFolder container, string[] itemsToAdd)
        {
            
        }

        public virtual void CheckDelete(ProjectItem[] items)
        {
            
        }

        public virtual void CheckRename(ProjectItem item)
        {
            
        }

        public virtual bool Modified(ProjectItem item) => true;

        public virtual bool Opened(ProjectItemFile item) => true;

        public virtual bool Closed(ProjectItemFile item) => true;
    }
}
