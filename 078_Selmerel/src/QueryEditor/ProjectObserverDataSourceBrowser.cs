/*
 * Keeps the data source browser's project pane in step with the open project by turning project
 * events into tree updates. Each handler first checks a private cancellation token and then
 * fetches the pane through the control. It returns false when cancelled, when no pane is present
 * or when an error occurs, and it logs errors to the IDE output window. Dispose cancels the token
 * so that later events are ignored. ProjectClosing drops the control's file connections before the
 * base class runs.
 */
using System;
using System.Linq;
using System.Threading;
using Selmerel.IDE;
using Selmerel.Versioning;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Observer class to handle Project events and notify the Control.
    /// </summary>
    public class ProjectObserverDataSourceBrowser : ProjectObserverBase
    {
        private readonly DataSourceBrowserControlWPF Control;
        /// <summary>
        /// The pane is fetched again on each access, so every handler reads whatever pane the
        /// control currently returns, which may be null.
        /// </summary>
        public ProjectSourcePaneWPF View => Control.GetProjectSourcePane();

        /// <summary>
        /// The token is cancelled only in Dispose; from then on each event handler stops at its
        /// first line and returns without touching the view.
        /// </summary>
        private readonly CancellationTokenSource _cts = new();

        public ProjectObserverDataSourceBrowser(DataSourceBrowserControlWPF control)
        {
            Control = control;
        }

        public override bool Modified(ProjectItem item)
        {
            // Handle the item modified event
            try
            {
                _cts.Token.ThrowIfCancellationRequested();
                if (View == null)
                    return false;

                // Only files reach the pane; a modified folder or other item is skipped, yet the
                // method still returns true.
                if (item is ProjectItemFile file)
                    View.RefreshSelectedNode(file);

                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                // The ?. skips logging when no output window exists; the exception message is used
                // both as the entry text and as the Error-severity trace item.
                IdeManager.Instance.OutputWindow?.Add(Localization.Localizable.Strings.DataSourceBrowser, ex.Message, new Core.TraceItem(ex.Message, Core.TraceSeverity.Error), Core.TraceSeverity.Error);
                return false;
            }
        }

        public override void ProjectChanged(Project newProject)
        {
            // Handle the project changed event
            try
            {
                _cts.Token.ThrowIfCancellationRequested();
                if (View == null)
                    return;

                // The search text is cleared before the tree is rebuilt for the new project.
                View.ResetSearchBarText();
                View.RefreshTree();
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localization.Localizable.Strings.DataSourceBrowser, ex.Message, new Core.TraceItem(ex.Message, Core.TraceSeverity.Error), Core.TraceSeverity.Error);
            }
        }

        public override bool Renamed(ProjectItem item, ProjectItemFolder container, string previousName)
        {
            // Handle the item renamed event
            try
            {
                _cts.Token.ThrowIfCancellationRequested();
                if (View == null)
                    return false;

                // Only files are renamed in the pane, and previousName is forwarded unchanged;
                // renaming a folder still returns true.
                if (item is ProjectItemFile file)
                    View.RenameNode(file, previousName);

                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localization.Localizable.Strings.DataSourceBrowser, ex.Message, new Core.TraceItem(ex.Message, Core.TraceSeverity.Error), Core.TraceSeverity.Error);
                return false;
            }
        }

        public override bool Added(ProjectItem[] items, ProjectItemFolder container)
        {
            // Handle the item added event
            try
            {
                _cts.Token.ThrowIfCancellationRequested();
                if (View == null)
                    return false;

                // Non-file items are filtered out; if none remain, an empty list is still passed
                // to AddNodes and the method returns true.
                View.AddNodes(items.OfType<ProjectItemFile>().ToList());
                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localization.Localizable.Strings.DataSourceBrowser, ex.Message, new Core.TraceItem(ex.Message, Core.TraceSeverity.Error), Core.TraceSeverity.Error);
                return false;
            }
        }

        public override bool Deleted(ProjectItem[] items, ProjectItemFolder container)
        {
            // Handle the item deleted event
            try
            {
                _cts.Token.ThrowIfCancellationRequested();
                if (View == null)
                    return false;

                // This uses the same filtering as Added, so deleted folders are not removed from
                // the pane by this call.
                View.RemoveNodes(items.OfType<ProjectItemFile>().ToList());
                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localization.Localizable.Strings.DataSourceBrowser, ex.Message, new Core.TraceItem(ex.Message, Core.TraceSeverity.Error), Core.TraceSeverity.Error);
                return false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cancel comes before Dispose, so the token is marked cancelled before its source
                // is released.
                _cts.Cancel();
                _cts.Dispose();
            }
            base.Dispose(disposing);
        }

        public override bool ProjectClosing()
        {
            // File connections are removed before the base closing logic runs, and the base result
            // becomes this method's return value.
            Control.RemoveAllFileConnections();
            return base.ProjectClosing();
        }
    }
}
