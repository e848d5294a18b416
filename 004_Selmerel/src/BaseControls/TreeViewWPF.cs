/*
 * Extends the WPF TreeView with Ctrl-click multi-selection, context-menu dispatch, programmatic
 * selection, expand and collapse helpers, saved expansion state and a rename workflow.
 * Multi-selection sets TreeView's non-public IsSelectionChangeActive property through reflection.
 * The mouse-up handler ends a pending rename, updates SelectedItems for single clicks on nodes and
 * then calls the HandleNodeClick hook. The context-menu handler reads the same SelectedItems list
 * to choose between the single-item and multi-item ShowPopupMenu overloads. Expansion state is
 * stored by node FullPath so it can be restored after rebuilding. Renames pass through
 * BeforeRenameEdit and AfterRenameEdit.
 */
using Selmerel.BaseControls.ImageList;
using Selmerel.UserInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;
using System.Windows.Data;

namespace Selmerel.BaseControls
{
    public class TreeViewWPF : TreeView
    {
        #region Static Fields

        /// <summary>
        /// Null when TreeView has no such property, in which case AllowMultiSelection does nothing
        /// at all.
        /// </summary>
        private static readonly PropertyInfo IsSelectionChangeActiveProperty =
            typeof(TreeView)?
                .GetProperty("IsSelectionChangeActive", BindingFlags.NonPublic | BindingFlags.Instance);

        #endregion Static Fields

        #region Private Fields

        /// <summary>
        /// Fallback for SelectedNode when the tree's SelectedItem is not a TreeViewNode; only the
        /// SelectedNode setter writes it.
        /// </summary>
        private TreeViewNode _selectedNode;
        #endregion Private Fields

        #region Protected Constants

        protected const string ELEMENT_NAME = "Column";
        protected const string COMPOSITE_COMPONENT_NAME = "CompositeFieldComponent";
        protected const string OBJECT_NAME = "Table";
        protected const string REF_OBJECT_NAME = "Ref";
        protected const string CHILD_OBJECT_NAME = "Child";

        #endregion Protected Constants

        #region Protected Fields

        /// <summary>
        /// Looked up by key in GetNodeImage.
        /// </summary>
        protected ImageListWPF ImageList = new ImageListWPF();

        #endregion Protected Fields

        // sorter
        protected ListCollectionView ListCollectionView { get; }

        #region Public Properties

        public string PathSeparator { get; set; } = ".";
        /// <summary>
        /// The source collection whose default view the constructor captures, so custom sorting
        /// applies to this collection's view.
        /// </summary>
        protected ObservableCollection<TreeViewItem> TreeItems { get; } = new ObservableCollection<TreeViewItem>();
        public List<TreeViewItem> SelectedItems = new List<TreeViewItem>();
        /// <summary>
        /// The getter yields null when no view exists; assigning null is ignored, so a custom sort
        /// cannot be cleared here.
        /// </summary>
        public IComparer TreeViewNodeSorter
        {
            get => ListCollectionView?.CustomSort;
            set
            {
                if (value == null) { return; }

                ListCollectionView.CustomSort = value;
            }
        }

        /// <summary>
        /// The first top-level TreeViewNode, skipping items of other types; null on an empty tree.
        /// </summary>
        public TreeViewNode TopNode => Nodes.FirstOrDefault();

        public virtual bool AllowMultipleSelect => false;

        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// With Ctrl held, the tree's selection-change flag is forced on while every stored item is
        /// marked selected, then restored to its earlier value. Without Ctrl, every stored item
        /// except the clicked one is deselected and the list is emptied. The clicked item is then
        /// toggled. For example, with [A,B] stored, a Ctrl-click on B leaves [A] and B deselected.
        /// A plain click on C leaves [C].
        /// </summary>
        public void AllowMultiSelection(TreeViewItem treeViewItem)
        {
            if (IsSelectionChangeActiveProperty == null) return;
            if (treeViewItem == null) return;
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                var isSelectionChangeActive = IsSelectionChangeActiveProperty.GetValue(this, null);
                IsSelectionChangeActiveProperty.SetValue(this, true, null);

                SelectedItems.ForEach(item => item.IsSelected = true);
                IsSelectionChangeActiveProperty.SetValue(this, isSelectionChangeActive, null);
            }
            else
            {
                SelectedItems.ForEach(item => item.IsSelected = item == treeViewItem);
                SelectedItems.Clear();
            }

            if (!SelectedItems.Contains(treeViewItem))
            {
                SelectedItems.Add(treeViewItem);
            }
            else
            {
                treeViewItem.IsSelected = false;
                SelectedItems.Remove(treeViewItem);
            }
        }
        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// A null key returns null without consulting the image list.
        /// </summary>
        protected internal SelmerelDynamicImage GetNodeImage(string imageKey)
        {
            return imageKey == null ? null : ImageList?.GetImage(imageKey);
        }

        /// <summary>
        /// Hit-tests at a point relative to this tree and climbs visual parents to the first
        /// TreeViewItem. The result is null if nothing was hit or if that item is not a
        /// TreeViewNode.
        /// </summary>
        protected TreeViewNode GetNodeAt(Point point)
        {
            var hitTestResult = VisualTreeHelper.HitTest(this, point);

            var control = hitTestResult?.VisualHit;
            while (control != null && !(control is TreeViewItem))
                control = VisualTreeHelper.GetParent(control);

            return control as TreeViewNode;
        }

        #endregion Protected Methods

        public TreeViewWPF()
        {
            // Context-menu opening and left-button release are both routed into this class, and
            // the collection view must exist before TreeViewNodeSorter is used.
            ContextMenuOpening += TreeViewWPF_ContextMenuOpening;
            PreviewMouseLeftButtonUp += DbObjectTree_PreviewMouseLeftButtonDown;
            ListCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(TreeItems);
        }

        private void TreeViewWPF_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            HandlePopupMenu(e.OriginalSource);
            // Marking the event handled stops WPF from opening an attached ContextMenu itself, so
            // menus appear only through the ShowPopupMenu overrides.
            e.Handled = true;
        }

        /// <summary>
        /// Runs on preview left-button release. A release outside any node and outside any TextBox
        /// ends a pending rename first. Only single clicks on a TreeViewNode go further, and
        /// SelectedItems is updated before HandleNodeClick so overrides see the new selection.
        /// </summary>
        private void DbObjectTree_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var treeViewItemClick = TreeViewItemFromChild(e.OriginalSource as UIElement);
            if (!(treeViewItemClick is TreeViewNode) && !IsRenameTextBoxClick(e.OriginalSource))
            {
                HandleNodeEndRename();
            }

            if (!(treeViewItemClick is TreeViewNode treeViewNode) || e.ClickCount != 1) { return; }

            if (AllowMultipleSelect)
            {
                AllowMultiSelection(treeViewNode);
            }

            HandleNodeClick(treeViewNode);
        }

        /// <summary>
        /// Any TextBox ancestor counts, not only a rename box.
        /// </summary>
        private bool IsRenameTextBoxClick(object source)
        {
            var control = source as DependencyObject;
            while (control != null)
            {
                if (control is TextBox)
                {
                    return true;
                }
                control = VisualTreeHelper.GetParent(control);
            }

            return false;
        }

        private void HandleNodeEndRename()
        {
            if (SelectedNode is { IsEditing: true })
            {
                SelectedNode.EndEdit();
            }
        }

        /// <summary>
        /// Empty hook for subclasses; it receives only single clicks on nodes.
        /// </summary>
        protected virtual void HandleNodeClick(TreeViewNode node)
        {
        }

        /// <summary>
        /// With multi-select off, or fewer than two stored items, the clicked item is selected and
        /// becomes SelectedNode if it is a node. SelectedItems is reset to just that selection
        /// before the single-item menu. With two or more stored items, the list overload gets the
        /// existing selection whichever item was clicked.
        /// </summary>
        private void HandlePopupMenu(object orignalSource)
        {
            if (!(orignalSource is UIElement element)) return;

            if (!AllowMultipleSelect || SelectedItems.Count < 2)
            {
                if (!(TreeViewItemFromChild(element) is TreeViewItem treeViewItem)) return;

                if (treeViewItem is TreeViewNode nodeMain)
                {
                    SelectedNode = nodeMain;
                }

                treeViewItem.IsSelected = true;

                SelectedItems?.Clear();

                // If the tree's SelectedItem is not a TreeViewItem after selecting, no menu is
                // shown.
                if (!(SelectedItem is TreeViewItem item)) return;

                SelectedItems?.Add(item);

                ShowPopupMenu(treeViewItem);
            }
            else
            {
                ShowPopupMenu(SelectedItems);
            }
        }

        public bool MultiSelect
        {
            get => true;
            set { }
        }

        /// <summary>
        /// Returns the child itself if it is a TreeViewItem. The result is null for a null child,
        /// for no TreeViewItem ancestor, or when a parent is not a UIElement, since the cast ends
        /// the walk.
        /// </summary>
        public TreeViewItem TreeViewItemFromChild(UIElement child)
        {
            var item = child;
            while (item != null && !(item is TreeViewItem))
                item = VisualTreeHelper.GetParent(item) as UIElement;

            return item as TreeViewItem;
        }

        protected virtual void ShowPopupMenu(TreeViewItem node)
        {
        }

        protected virtual void ShowPopupMenu(IList<TreeViewItem> items)
        {
        }

        #region Node methods

        /// <summary>
        /// A new list on every read, holding only top-level nodes; nested nodes are excluded.
        /// </summary>
        public IReadOnlyList<TreeViewNode> Nodes => Items.OfType<TreeViewNode>().ToList();

        #region Selection

        /// <summary>
        /// The getter prefers the tree's own selection and falls back to the last assigned node.
        /// The setter deselects the current selection's container and then looks for the new node's
        /// container. If that container is not realized yet, the setter forces layout and expands
        /// the node's ancestors, then searches again. If it still cannot be found, only the
        /// fallback field records the node.
        /// </summary>
        public TreeViewNode SelectedNode
        {
            get => (SelectedItem as TreeViewNode) ?? _selectedNode;
            set
            {
                _selectedNode = value;

                if (SelectedItem is TreeViewNode currentSelectedNode)
                {
                    var currentSelectedContainer = ItemContainerGenerator.ContainerFromItem(currentSelectedNode) as TreeViewItem;
                    if (currentSelectedContainer != null) currentSelectedContainer.IsSelected = false;
                }

                if (value != null)
                {
                    var newSelectedContainer = FindTreeViewItem(this, value);
                    if (newSelectedContainer == null)
                    {
                        UpdateLayout();
                        ScrollIntoView(value);

                        newSelectedContainer = FindTreeViewItem(this, value);
                    }

                    if (newSelectedContainer != null) newSelectedContainer.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Ancestors are expanded first so the node's container can exist, and nothing happens if
        /// the container still cannot be found.
        /// </summary>
        public void ScrollIntoView(TreeViewNode node)
        {
            ExpandAncestors(node);
            FindTreeViewItem(this, node)?.BringIntoView();
        }

        /// <summary>
        /// Depth-first search: match this container's DataContext, then ask this level's generator,
        /// then recurse into realized child containers. Branches whose containers are not generated
        /// are not searched, so the result can be null.
        /// </summary>
        private TreeViewItem FindTreeViewItem(ItemsControl container, object item)
        {
            if (container == null)
            {
                return null;
            }

            if (container.DataContext == item)
            {
                return container as TreeViewItem;
            }

            var treeViewItem = container.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
            if (treeViewItem != null)
            {
                return treeViewItem;
            }

            foreach (var childItem in container.Items)
            {
                if (container.ItemContainerGenerator.ContainerFromItem(childItem) is ItemsControl childContainer)
                {
                    var foundItem = FindTreeViewItem(childContainer, item);
                    if (foundItem != null)
                    {
                        return foundItem;
                    }
                }
            }

            return null;
        }

        #endregion Selection

        #region Expanding / Collapsing

        /// <summary>
        /// Delegates to each top-level node, which handles its own subtree.
        /// </summary>
        public void CollapseAll()
        {
            foreach (var node in Nodes)
                node.CollapseAll();
        }

        public void ExpandAll()
        {
            foreach (var node in Nodes)
                node.ExpandAll();
        }

        /// <summary>
        /// Walks the logical Parent chain while it yields TreeViewItems, expanding each, and stops
        /// at the first other parent such as the tree itself; the node itself is left as it was.
        /// </summary>
        public void ExpandAncestors(TreeViewNode node)
        {
            var parentNode = node.Parent as TreeViewItem;

            while (parentNode != null)
            {
                parentNode.IsExpanded = true;
                parentNode = parentNode.Parent as TreeViewItem;
            }
        }

        #endregion Expanding / Collapsing

        #region Save / Load Tree State

        /// <summary>
        /// Maps a node's FullPath to its last saved expansion flag, so nodes sharing a FullPath
        /// share one entry.
        /// </summary>
        private readonly Dictionary<string, bool> treeState = new Dictionary<string, bool>();

        protected void ClearTreeState()
        {
            treeState.Clear();
        }

        /// <summary>
        /// Adds or overwrites the entry for this node. The recursive flag applies only to this
        /// call, because children are saved with the default and so their whole subtrees are saved.
        /// A null node is ignored.
        /// </summary>
        protected void SaveTreeState(TreeViewNode node, bool recursive = true)
        {
            if (node == null)
            {
                return;
            }

            if (!treeState.ContainsKey(node.FullPath))
            {
                treeState.Add(node.FullPath, node.IsExpanded);
            }
            else
            {
                treeState[node.FullPath] = node.IsExpanded;
            }

            if (recursive)
            {
                foreach (var item in node.Items)
                {
                    if (item is TreeViewNode currentNode)
                    {
                        SaveTreeState(currentNode);
                    }
                }
            }
        }

        /// <summary>
        /// Only expands: nodes saved as collapsed, or with no entry, keep their current state. Each
        /// child is relinked to this parent and tree before recursing, and the node must be
        /// non-null because FullPath is read first.
        /// </summary>
        protected void LoadTreeState(TreeViewNode node)
        {
            if (treeState.ContainsKey(node.FullPath) && treeState[node.FullPath])
            {
                node.IsExpanded = true;
            }

            foreach (var currentNode in node.Items.OfType<TreeViewNode>().ToList())
            {
                currentNode.ParentNode = node;
                currentNode.TreeView = this;
                LoadTreeState(currentNode);
            }
        }

        #endregion Save / Load Tree State

        #endregion Node methods

        #region Commands
        public event EventHandler<RenameNodeEventArgs> BeforeRenameEdit;
        public event EventHandler<RenameNodeEventArgs> AfterRenameEdit;

        /// <summary>
        /// Does nothing without a selected node. BeforeRenameEdit handlers see the current header
        /// text and can cancel. Otherwise the node enters edit mode and the tree listens for its
        /// rename completion.
        /// </summary>
        public void BeginEdit()
        {
            if (SelectedNode == null) return;

            var eventArgs = new RenameNodeEventArgs(SelectedNode)
            {
                Label = SelectedNode.HeaderText
            };

            BeforeRenameEdit?.Invoke(this, eventArgs);

            if (!eventArgs.CancelEdit)
            {
                if (SelectedNode is TreeViewNode nodeMain)
                {
                    nodeMain.BeginEdit();
                    nodeMain.AfterRenameEdit += Node_AfterRenameEdit;
                }
            }
        }

        /// <summary>
        /// Re-raises completion with the node's TempName as the label. The handlers' CancelEdit
        /// decides what ConfirmEdit receives, and the tree then unsubscribes so each BeginEdit
        /// forwards once.
        /// </summary>
        private void Node_AfterRenameEdit(object sender, RenameNodeEventArgs e)
        {
            var eventArgs = new RenameNodeEventArgs(e.Node)
            {
                Label = e.Node.TempName
            };

            AfterRenameEdit?.Invoke(this, eventArgs);

            e.Node.ConfirmEdit(eventArgs.CancelEdit);

            e.Node.AfterRenameEdit -= Node_AfterRenameEdit;
        }
        #endregion
    }

    /// <summary>
    /// Carries the node being renamed, the proposed label and a cancel flag that handlers set.
    /// </summary>
    public class RenameNodeEventArgs : EventArgs
    {
        public bool CancelEdit { get; set; }
        public ITreeViewNode Node { get; set; }
        public string Label { get; set; }

        public RenameNodeEventArgs(ITreeViewNode node)
        {
            Node = node;
        }

        public event EventHandler<RenameNodeEventArgs> BeforeRenameEdit;
        public event EventHandler<RenameNodeEventArgs> AfterRenameEdit;
    }
}
