/*
 * Shows a project's files as a WPF tree whose single root is a ProjectNodeWPF built from Project,
 * with folders sorted before files and folder icons following the expanded state. Rebuilds go
 * through RefreshView, which saves the expanded state of the old root, replaces the root and then
 * reloads that state. IsSaveTreeState is the shared switch that stops expand events from recording
 * state while the tree is rebuilt or expanded by code. FilterTreeAsync rebuilds the tree, marks
 * matching nodes and their ancestors, and then removes the nodes it found neither matching nor
 * marked as holding a match. Keys pressed on the selected node are routed to virtual hooks that
 * subclasses fill in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.QueryEditor;
using Selmerel.TransferControls;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class ProjectTreeBaseWPF : TreeViewBaseWPF
    {
        /// <summary>
        /// When false, ProjectTree_AfterExpand skips SaveTreeState; RefreshExistingTreeState and
        /// ExpandNode turn it off around their own expansions and back on afterwards.
        /// </summary>
        public bool IsSaveTreeState = true;
        public ProjectTreeBaseWPF()
        {
            KeyDown += ProjectTree_KeyDown;
            Loaded += ProjectTreeBaseWPF_Loaded;
            var defaultView = (ListCollectionView)CollectionViewSource.GetDefaultView(TreeItems);

            // NodeSorter puts folders ahead of files and orders everything else by header text,
            // ignoring case.
            TreeViewNodeSorter = new NodeSorter();

            ItemsSource = TreeItems;
            PathSeparator = "/";
            // Expand and collapse events of TreeViewItem bubble up to the tree, so this one pair
            // of handlers serves every item.
            AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(ProjectTree_AfterCollapse));
            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(ProjectTree_AfterExpand));
            ImageList = ProjectIconManager.Instance.ImageList;
        }

        private void ProjectTreeBaseWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // Assigned again once the control is loaded, so the tree uses the icon manager's list
            // as it is at that point.
            ImageList = ProjectIconManager.Instance.ImageList;
        }

        #region Lockers

        private object _Locker = new object();

        #endregion

        #region Properties

        public string FilterKeyword { get; set; }

        /// <summary>
        /// The root project node: the first entry of TreeItems, or null when the tree is empty or
        /// that entry is not a ProjectNodeWPF.
        /// </summary>
        public ProjectNodeWPF ProjectNode
        {
            get
            {
                if (TreeItems.Count > 0)
                    return TreeItems[0] as ProjectNodeWPF;
                else
                    return null;
            }
        }

        public virtual Project Project { get; set; }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Acts only when the selection is a ProjectBaseNodeWPF whose full path is not a catalog
        /// document; Enter and Delete go to the virtual hooks, F2 starts a rename and Space toggles
        /// expansion.
        /// </summary>
        private async void ProjectTree_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(SelectedNode is ProjectBaseNodeWPF))
            {
                return;
            }

            var node = (ProjectBaseNodeWPF)SelectedNode;

            if (node.FullPath.IsCatalogDocument())
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Enter:
                    await EnterKeyPressedAsync();

                    break;

                case Key.F2:
                    BeginEdit();
                    break;

                case Key.Space:
                    SelectedNode.IsExpanded = !SelectedNode.IsExpanded;
                    break;

                case Key.Delete:
                    DeleteItem(node);
                    break;
            }
        }

        /// <summary>
        /// Hook for Enter on the selected node; the base tree does nothing here.
        /// </summary>
        protected virtual async Task EnterKeyPressedAsync()
        {
        }

        /// <summary>
        /// Hook for Delete on the selected node; the base tree deletes nothing.
        /// </summary>
        protected virtual void DeleteItem(ProjectBaseNodeWPF node)
        {
        }

        private void ProjectTree_AfterCollapse(object sender, RoutedEventArgs e)
        {
            // The routed event comes from the TreeViewItem, whose DataContext is the node view
            // model; any other source is ignored.
            var node = (e.OriginalSource as FrameworkElement)?.DataContext as TreeViewNodeViewModel;

            if (node == null)
            {
                return;
            }

            SetFolderImage(node);
        }

        private void ProjectTree_AfterExpand(object sender, RoutedEventArgs e)
        {
            var node = (e.OriginalSource as FrameworkElement)?.DataContext as TreeViewNodeViewModel;

            if (node == null)
            {
                return;
            }

            SetFolderImage(node);

            // Only expanding records tree state; collapsing changes the folder icon alone.
            if (!IsSaveTreeState)
                return;

            SaveTreeState(node, false);
        }

        /// <summary>
        /// Gives folder nodes the open or closed folder icon that matches IsExpanded and refreshes
        /// the node's state; other node types keep their icon.
        /// </summary>
        private void SetFolderImage(TreeViewNodeViewModel node)
        {
            if (!(node is FolderNodeWPF))
            {
                return;
            }

            node.ImageKey = ProjectIconManager.Instance.GetFolderImageKey(node.IsExpanded);
            _ = (node as ProjectBaseNodeWPF).Item;
            ((ProjectBaseNodeWPF)node).UpdateState(false);
        }

        #endregion

        #region Tree View methods

        /// <summary>
        /// Rebuilds the whole tree from Project while keeping which nodes were expanded. A call
        /// from another thread is re-run synchronously on the dispatcher thread.
        /// </summary>
        public virtual void RefreshView()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new ProgressRefreshView(RefreshView));
                return;
            }

            // The stored state is cleared and refilled from the old root before TreeItems is
            // emptied, because ProjectNode reads that root from TreeItems.
            ClearTreeState();
            SaveTreeState(ProjectNode, true);
            TreeItems.Clear();

            // With no project the tree stays empty, but the state just saved is kept for the next
            // rebuild.
            if (Project == null)
            {
                return;
            }

            var newProjectNode = new ProjectNodeWPF(Project, this);
            RefreshView(newProjectNode);
            // LoadTreeState runs on the new root, reached through ProjectNode, and re-expands the
            // nodes saved above.
            LoadTreeState(ProjectNode);
        }

        /// <summary>
        /// Rebuilds the tree and applies the previously saved state without saving anything first.
        /// Saving is off for the duration, so expansions made while loading do not overwrite it;
        /// with no project it returns early and IsSaveTreeState stays false.
        /// </summary>
        public void RefreshExistingTreeState()
        {
            IsSaveTreeState = false;
            TreeItems.Clear();

            if (Project == null)
            {
                return;
            }

            var newProjectNode = new ProjectNodeWPF(Project, this);
            RefreshView(newProjectNode);
            LoadTreeState(ProjectNode);
            IsSaveTreeState = true;
        }


        /// <summary>
        /// Makes node the only root, then calls UpdateState(true) on it once it is in TreeItems.
        /// </summary>
        protected void RefreshView(FolderNodeWPF node)
        {
            TreeItems.Clear();
            TreeItems.Add(node);
            node.UpdateState(true);
        }

        /// <summary>
        /// Filters the tree nodes based on the provided keyword.
        /// </summary>
        public async Task FilterTreeAsync(string keyword)
        {
            if (Project == null)
            {
                return;
            }

            // Filtering always starts from a full rebuild, so a previous filter's removals are
            // undone and each keyword is matched against the complete tree.
            RefreshExistingTreeState();
            // The search runs through AsyncHelpers.Start, and the collected nodes are removed only
            // after it has finished.
            var nodesToBeRemoved = await FindNodeOnBaseTreeAsync(keyword).ConfigureAwait(false);
            RemoveNodes(nodesToBeRemoved);
        }

        private async Task<TreeViewNodeViewModel[]> FindNodeOnBaseTreeAsync(string keyword)
        {
            return await AsyncHelpers.Start(() => FindNodeOnBaseTree(keyword));
        }

        /// <summary>
        /// Walks each child of the root: CompareNode first marks matching descendants and their
        /// ancestors, then the child's own text is tested, and a child still neither matching nor
        /// marked is queued. Example with keyword "ord": folder "Sales" holding "Orders.sql" is
        /// kept and expanded, while a sibling "Misc" with no match inside is queued. The root is
        /// expanded when anything matched.
        /// </summary>
        private TreeViewNodeViewModel[] FindNodeOnBaseTree(string keyword)
        {
            var nodesToBeRemove = new List<TreeViewNodeViewModel>();
            bool isMatchFound = false;
            foreach (var node in ProjectNode?.TreeItems.ToArray())
            {
                if (node == null)
                {
                    continue;
                }

                node.ParentNode = ProjectNode;

                // Descendants are handled before this child's own test, so IsChildMatched is
                // already set by the time the child is considered for removal.
                isMatchFound = CompareNode(keyword, node, nodesToBeRemove) || isMatchFound;

                //check if current node is the one we are looking for
                isMatchFound = HandleNodeTextComparision(keyword, node, nodesToBeRemove) || isMatchFound;

                var eTxt = node.Text.ToLower();
                AddToRemoveList(keyword, node, nodesToBeRemove, eTxt);
            }

            if (isMatchFound && ProjectNode != null)
            {
                ProjectNode.IsExpanded = true;
            }

            return nodesToBeRemove.ToArray();
        }

        /// <summary>
        /// Recursively compares the given node and its children to the provided keyword.
        /// </summary>
        /// <param name="keyword">The keyword to compare to.</param>
        /// <param name="node">The node to compare.</param>
        /// <param name="nodesToBeRemove">The nodes to be removed.</param>
        private bool CompareNode(string keyword, TreeViewNodeViewModel node, List<TreeViewNodeViewModel> nodesToBeRemove)
        {
            var isMatchFound = false;
            node.TreeView = this;

            try
            {
                if (IsTreeNodeNull(node))
                {
                    return isMatchFound;
                }

                // Depth-first: each child's subtree is processed before the child itself is
                // tested, and this node is flagged when a direct child matches. The return value
                // reports only direct-child matches; an exception is shown in an error box and
                // ends the walk of this subtree.
                foreach (var currentNode in node.TreeItems.ToArray())
                {
                    // Parent links are set during the walk because HandleMatchingNodeComparision
                    // climbs them.
                    currentNode.ParentNode = node;

                    CompareNode(keyword, currentNode, nodesToBeRemove);

                    var isMatch = HandleNodeTextComparision(keyword, currentNode, nodesToBeRemove);

                    var nodeIsChildMatched = (node as ProjectBaseNodeWPF);

                    if (nodeIsChildMatched != null && isMatch)
                    {
                        nodeIsChildMatched.IsChildMatched = true;
                        isMatchFound = true;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }

            return isMatchFound;
        }

        private static bool IsTreeNodeNull(TreeViewNodeViewModel node)
        {
            return node == null;
        }

        /// <summary>
        /// Case-insensitive substring test on the node text, where null text counts as empty. A
        /// match marks and expands the node's ancestry; otherwise the node may be queued for
        /// removal.
        /// </summary>
        private bool HandleNodeTextComparision(string keyword, TreeViewNodeViewModel node, List<TreeViewNodeViewModel> nodesToBeRemove)
        {
            var nodeText = node.Text?.ToLower() ?? string.Empty;

            if (nodeText.Contains(keyword.ToLower()))
            {
                HandleMatchingNodeComparision(node);
                return true;
            }

            AddToRemoveList(keyword, node, nodesToBeRemove, nodeText);
            return false;
        }

        /// <summary>
        /// Climbs ParentNode links from the node to the first ProjectBaseNodeWPF, then expands and
        /// flags every node from there up to the root.
        /// </summary>
        private void HandleMatchingNodeComparision(TreeViewNodeViewModel node)
        {
            var parent = node;

            //Walk up the tree until we find a project node
            while (parent is not ProjectBaseNodeWPF)
            {
                parent = parent.ParentNode;
            }

            if (parent is not ProjectBaseNodeWPF)
            {
                return;
            }

            //Set IsChildMatched for all nodes up the tree
            for (var currentNode = (ProjectBaseNodeWPF)parent; currentNode != null; currentNode = (ProjectBaseNodeWPF)currentNode.ParentNode)
            {
                ExpandNode(currentNode);
                currentNode.IsChildMatched = true;
            }
        }

        /// <summary>
        /// Expands the node with IsSaveTreeState off, so expansion caused by filtering is not saved
        /// as the user's tree state.
        /// </summary>
        private void ExpandNode(TreeViewNodeViewModel node)
        {
            IsSaveTreeState = false;
            node.IsExpanded = true;
            IsSaveTreeState = true;
        }

        /// <summary>
        /// Queues the node when eTxt lacks the keyword and the node is a ProjectBaseNodeWPF not
        /// flagged IsChildMatched; any other node is expanded instead.
        /// </summary>
        private static void AddToRemoveList(string keyword, TreeViewNodeViewModel node, List<TreeViewNodeViewModel> nodesToBeRemove, string eTxt)
        {
            if (!eTxt.Contains(keyword.ToLower()))
            {
                if (node is ProjectBaseNodeWPF projectBaseNodeWpf && projectBaseNodeWpf.IsChildMatched == false)
                {
                    nodesToBeRemove.Add(node);
                    return;
                }
            }

            node.IsExpanded = true;
        }

        /// <summary>
        /// Removes the specified nodes from the tree.
        /// </summary>
        /// <param name="nodesToBeRemoved">The array of treeViewNodeViewModels to remove.</param>
        private void RemoveNodes(TreeViewNodeViewModel[] nodesToBeRemoved)
        {
            foreach (var node in nodesToBeRemoved)
            {
                node.Remove();
            }
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Finds the node showing item by a depth-first search from the root, comparing Item with
        /// ==; returns null when the tree is empty or nothing matches.
        /// </summary>
        internal ProjectBaseNodeWPF GetNode(ProjectItem item)
        {
            if (TreeItems.Count == 0)
            {
                return null;
            }
            else
            {
                return GetNode(TreeItems[0] as ProjectBaseNodeWPF, item);
            }
        }

        /// <summary>
        /// Returns the first match in pre-order: parent itself, then each child before that child's
        /// subtree, in TreeItems order.
        /// </summary>
        private ProjectBaseNodeWPF GetNode(ProjectBaseNodeWPF parent, ProjectItem item)
        {
            if (parent.Item == item)
            {
                return parent;
            }
            else
            {
                foreach (TreeViewNodeViewModel node in parent.TreeItems)
                {
                    if (node is ProjectBaseNodeWPF child)
                    {
                        if (child.Item == item)
                        {
                            return child;
                        }
                        else
                        {
                            var child1 = GetNode(child, item);
                            if (child1 != null)
                            {
                                return child1;
                            }
                        }
                    }
                }
            }

            return null;
        }

        #endregion

        #region NodeSorter

        /// <summary>
        /// Folders sort before files. Any other pair, including two folders or two files, compares
        /// HeaderText case-insensitively, so "b.sql" follows "A.sql".
        /// </summary>
        private class NodeSorter : IComparer
        {
            public int Compare(object x, object y)
            {
                if (x is FolderNodeWPF && y is FileNodeWPF)
                {
                    return -1;
                }
                else if (x is FileNodeWPF && y is FolderNodeWPF)
                {
                    return 1;
                }
                else
                {
                    return JaldaLinContext.Comparers.CaseInsensitiveComparer.Compare(((TreeViewNodeViewModel)x).HeaderText, ((TreeViewNodeViewModel)y).HeaderText);
                }
            }
        }

        #endregion

        /// <summary>
        /// Signature used to re-run RefreshView on the dispatcher thread.
        /// </summary>
        private delegate void ProgressRefreshView();

        private delegate void RemoveNodesDelegate(TreeViewNodeViewModel[] nodesToBeRemoved);

    }
}
