/*
 * Defines the callbacks a component gets when project items are moved, modified, opened, closed,
 * saved, renamed, added, deleted, excluded or have their status changed, and when the project
 * changes or closes.
 */
namespace Selmerel.Versioning
{
    public interface IProjectObserver
    {
        bool SuspendAutoSave { get; set; }

        /// <summary>
        /// Notifications return a bool, and ProjectObserverList stops at the first observer that
        /// returns false and returns false itself.
        /// </summary>
        bool Moved(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer);
        bool Modified(ProjectItem item);
        bool Opened(ProjectItemFile item);
        bool Closed(ProjectItemFile item);
        bool Saved(ProjectItemFile item);
        bool Renamed(ProjectItem item, ProjectItemFolder container, string previousName);
        bool Added(ProjectItem[] items, ProjectItemFolder container);
        bool Deleted(ProjectItem[] items, ProjectItemFolder container);
        bool Excluded(ProjectItem[] item, ProjectItemFolder container);
        bool Unexcluded(ProjectItem[] item, ProjectItemFolder container);
        bool StatusChanged(ProjectItem[] items, ProjectItemFolder container);

        void ProjectChanged(Project newProject);
        bool ProjectClosing();

        /// <summary>
        /// The Check calls return nothing, so in a ProjectObserverList every observer is reached.
        /// </summary>
        void CheckAdd(ProjectItemFolder container, string[] itemsToAdd);
        void CheckDelete(ProjectItem[] items);
        void CheckRename(ProjectItem item);
         
    }
}
