/*
 * Turns project item changes into pending lineage actions. Each change handler resolves the item's
 * project path and queues an Add or Remove for it with the LineageManager singleton, and a newly
 * loaded project is passed on to that manager. Renames and moves become a Remove of the old path
 * followed by an Add of the new one, and unexcluding is handled as adding. Disposing cancels a
 * token that most handlers check before each item.
 */
using System;
using System.Threading;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Versioning;
using Selmerel.DataModel;
namespace Selmerel.Transfer
{
    internal class ProjectObserverLineage : ProjectObserverBase
    {
        /// <summary>
        /// Cancelled and disposed only in Dispose; a handler still looping at that point stops at
        /// its next check and returns false, while actions already queued for earlier items stay
        /// queued.
        /// </summary>
        private readonly CancellationTokenSource _cts = new();

        public ProjectObserverLineage()
        {
        }

        /// <summary>
        /// Items are processed in order, so an error on one item leaves the actions for the items
        /// before it queued. The error message is written under the Lineage heading when an output
        /// window exists, and the method returns false.
        /// </summary>
        public override bool Added(ProjectItem[] items, ProjectItemFolder container)
        {
            try
            {
                foreach (var item in items)
                {
                        _cts.Token.ThrowIfCancellationRequested();


                    var filePath = Project.GetPath(item);
                    AddAction(filePath, DocumentAction.Add);
                }

                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(
                    Localizable.Strings.Lineage,
                    ex.Message,
                    new TraceItem(ex.Message, TraceSeverity.Error),
                    TraceSeverity.Error);

                return false;
            }
        }


        /// <summary>
        /// Unlike the other handlers, this one neither checks the token nor catches exceptions, so
        /// any failure reaches the caller instead of producing false.
        /// </summary>
        public override bool Excluded(ProjectItem[] items, ProjectItemFolder container)
        {
            foreach (var item in items)
            {
                var filePath = Project.GetPath(item);
                AddAction(filePath, DocumentAction.Remove);
            }

            return true;
        }

        public override bool Renamed(ProjectItem item, ProjectItemFolder container, string previousName)
        {
            try
            {
                _cts.Token.ThrowIfCancellationRequested();


                var filePath = Project.GetPath(item);
                var path = Project.GetPath(item.Parent);
                // The old path is rebuilt from the parent folder's path and previousName; renaming
                // a.xml to b.xml in a folder queues Remove for that folder's a.xml and then Add
                // for its b.xml.
                var previousNamePath = FilePath.Combine(path, previousName);

                AddAction(previousNamePath, DocumentAction.Remove);
                AddAction(filePath, DocumentAction.Add);

                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(
                    Localizable.Strings.Lineage,
                    ex.Message,
                    new TraceItem(ex.Message, TraceSeverity.Error),
                    TraceSeverity.Error);

                return false;
            }
        }

        public override bool Deleted(ProjectItem[] items, ProjectItemFolder container)
        {
            try
            {
                foreach (var item in items)
                {
                    _cts.Token.ThrowIfCancellationRequested();

                    var filePath = Project.GetPath(item);
                    AddAction(filePath, DocumentAction.Remove);
                }

                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(
                    Localizable.Strings.Lineage,
                    ex.Message,
                    new TraceItem(ex.Message, TraceSeverity.Error),
                    TraceSeverity.Error);

                return false;
            }
        }

        public override bool Moved(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer)
        {
            try
            {
                _cts.Token.ThrowIfCancellationRequested();

                // A move leaves the item's name unchanged, so its old path is the previous
                // container's path combined with item.Name.
                var previousPath = FilePath.Combine(Project.GetPath(previousContainer), item.Name);
                var path = Project.GetPath(item);

                AddAction(previousPath, DocumentAction.Remove);
                AddAction(path, DocumentAction.Add);

                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(
                    Localizable.Strings.Lineage,
                    ex.Message,
                    new TraceItem(ex.Message, TraceSeverity.Error),
                    TraceSeverity.Error);

                return false;
            }
        }

        /// <summary>
        /// Shares the adding path, including its cancellation check and error reporting.
        /// </summary>
        public override bool Unexcluded(ProjectItem[] items, ProjectItemFolder container)
        {
            return Added(items, container);
        }

        public override void ProjectChanged(Project newProject)
        {
            LineageManager.Instance.NewProjectLoaded(newProject);
        }

        /// <summary>
        /// Forwards the path and action to LineageManager without any cancellation check or error
        /// handling of its own.
        /// </summary>
        public void AddAction(string filePath, DocumentAction actionType)
        {
            LineageManager.Instance.AddPendingAction(filePath, actionType);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _cts.Cancel();
                _cts.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
