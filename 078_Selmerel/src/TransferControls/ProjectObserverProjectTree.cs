/*
 * Keeps the project explorer tree in step with project changes. Added and Unexcluded insert nodes
 * under each item's parent folder node and then select the last item. Deleted and Excluded remove
 * nodes from the container's folder node, and Moved moves an existing node to its new folder. Tree
 * changes are made on the tree's dispatcher, and each handler returns false on cancellation or
 * failure, writing failures to the output window. Dispose cancels the token source that all
 * handlers check.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.Versioning;

namespace Selmerel.TransferControls
{
    class ProjectObserverProjectTree : ProjectObserverBase
    {
        public ProjectObserverProjectTree(ProjectTreeWPF tree)
        {
            ProjectTree = tree ?? throw new ArgumentNullException(nameof(tree));
        }

        readonly ProjectTreeWPF ProjectTree;
        /// <summary>
        /// Checked at the start of each handler and again for each added item, so once it is
        /// cancelled, adding stops between items.
        /// </summary>
        readonly CancellationTokenSource _cts = new CancellationTokenSource();
        public override bool Added(ProjectItem[] items, ProjectItemFolder container)
        {
            try
            {
                _cts.Token.ThrowIfCancellationRequested();
                foreach (var item in items)
                {
                    _cts.Token.ThrowIfCancellationRequested();
                    // Nodes are found through the item's own parent, not through the container
                    // argument. Items whose parent has no folder node in the tree are skipped.
                    if (ProjectTree.GetNode(item.Parent) is FolderNodeWPF folderNodeWPF)
                    {
                        BaseControls.ControlExtensions.InvokeOnUiThreadIfRequired(ProjectTree, () => AddMember(folderNodeWPF, item));
                    }
                }

                // Selection runs once after all adds, on the UI thread, and picks the last item of
                // the batch.
                if (items.Length > 0)
                {
                    if (!ProjectTree.Dispatcher.CheckAccess())
                    {
                        ProjectTree.Dispatcher.Invoke(() =>
                        {
                            UpdateSelectedNode(items);
                        });
                    }
                    else
                    {
                        UpdateSelectedNode(items);
                    }
                }

                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.ProjectTree, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
                return false;
            }
        }

        private static void AddMember(FolderNodeWPF folderNode, ProjectItem item)
        {
            // UpdateState(false) runs only when AddMember returns a node.
            folderNode.AddMember(item)?.UpdateState(false);
        }

        private void UpdateSelectedNode(ProjectItem[] items)
        {
            ProjectTree.SelectedNode = (ProjectTree.GetNode(items[items.Length - 1]));
        }

        public override bool Deleted(ProjectItem[] items, ProjectItemFolder container)
        {
            try
            {
                _cts.Token.ThrowIfCancellationRequested();
                var node = ProjectTree.GetNode(container);
                // A container without a folder node leaves nothing to remove, and the handler
                // returns false.
                if (!(node is FolderNodeWPF folderNode))
                {
                    return false;
                }

                if (!folderNode.TreeView.Dispatcher.CheckAccess())
                {
                    folderNode.TreeView.Dispatcher.Invoke(() =>
                    {
                        DeleteItems(folderNode, items);
                    });
                }
                else
                {
                    DeleteItems(folderNode, items);
                }

                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.ProjectTree, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
                return false;
            }
        }

        private static void DeleteItems(FolderNodeWPF folderNode, ProjectItem[] items)
        {
            foreach (var item in items)
            {
                folderNode.RemoveItem(item);
            }
        }

        public override bool Excluded(ProjectItem[] items, ProjectItemFolder container)
        {
            // Exclusion is treated as deletion from the tree, and un-exclusion below as addition.
            return Deleted(items, container);
        }

        public override bool Unexcluded(ProjectItem[] items, ProjectItemFolder container)
        {
            return Added(items, container);
        }

        public override bool Moved(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer)
        {
            try
            {
                _cts.Token.ThrowIfCancellationRequested();
                var addTo = ProjectTree.GetNode(container) as FolderNodeWPF;
                if (addTo == null)
                {
                    return false;
                }

                var removeFrom = ProjectTree.GetNode(previousContainer) as FolderNodeWPF;
                if (removeFrom == null)
                {
                    return false;
                }

                // If the item has no node under the old folder, nothing moves, but the target
                // folder is still expanded and the selection is set to null.
                var node = removeFrom.FindNode(item);

                if (node != null)
                {
                    // Remove detaches the node from its old folder before Add places it under the
                    // new one.
                    node.Remove();
                    addTo.Add(node);
                }

                addTo.IsExpanded = true;
                ProjectTree.SelectedNode = node;
                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.ProjectTree, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
                return false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cancels the token shared by all handlers, then releases the source.
                _cts.Cancel();
                _cts.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
