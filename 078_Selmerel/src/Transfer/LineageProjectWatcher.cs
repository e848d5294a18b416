/*
 * Turns project tree events into pending add and remove actions for the shared LineageManager
 * instance. Each item event resolves paths with Project.GetPath and hands them to AddAction, one
 * action per path. A rename or move becomes a Remove of the old path followed by an Add of the new
 * one. Every item handler returns true, and a project switch goes to NewProjectLoaded instead of
 * the pending actions.
 */
using Selmerel.Core;
using Selmerel.Versioning;

namespace Selmerel.Transfer
{
    class LineageProjectWatcher : ProjectObserverBase
    {
        public override bool Added(ProjectItem[] items, ProjectItemFolder container)
        {
            foreach (var item in items)
            {
                var path = Project.GetPath(item);
                AddAction(path, DocumentAction.Add);
            }

            return true;
        }

        public override bool Excluded(ProjectItem[] items, ProjectItemFolder container)
        {
            foreach (var item in items)
            {
                var path = Project.GetPath(item);
                AddAction(path, DocumentAction.Remove);
            }

            return true;
        }

        public override bool Renamed(ProjectItem item, ProjectItemFolder container, string previousName)
        {
            string newItemLocalPath = Project.GetPath(item);
            // The item already has its new name here, so the old path is rebuilt from the parent's
            // current path plus previousName.
            string prevItemServerPath = FilePath.Combine(
                Project.GetPath(item.Parent),
                previousName);

            // Remove is queued before Add, so the old path is retired before the new one appears.
            AddAction(prevItemServerPath, DocumentAction.Remove);
            AddAction(newItemLocalPath, DocumentAction.Add);
            return true;
        }

        public override bool Deleted(ProjectItem[] items, ProjectItemFolder container)
        {
            foreach (var item in items)
            {
                var path = Project.GetPath(item);
                AddAction(path, DocumentAction.Remove);
            }

            return true;
        }

        public override bool Moved(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer)
        {
            // A move keeps the name, so the old path is the previous container's path plus the
            // current item.Name.
            var prevItemLocalPath = FilePath.Combine(
                Project.GetPath(previousContainer),
                item.Name);

            var newItemLocalPath = Project.GetPath(item);

            AddAction(prevItemLocalPath, DocumentAction.Remove);
            AddAction(newItemLocalPath, DocumentAction.Add);
            return true;
        }

        public override bool Unexcluded(ProjectItem[] items, ProjectItemFolder container)
        {
            // Bringing items back from exclusion queues the same Add actions as a fresh addition.
            return Added(items, container);
        }

        public override void ProjectChanged(Project newProject)
        {
            LineageManager.Instance.NewProjectLoaded(newProject);
        }

        /// <summary>
        /// Public single entry point; every handler above funnels through here to
        /// LineageManager.Instance.AddPendingAction.
        /// </summary>
        public void AddAction(string filePath, DocumentAction actionType)
        {
            LineageManager.Instance.AddPendingAction(filePath, actionType);
        }
    }
}
