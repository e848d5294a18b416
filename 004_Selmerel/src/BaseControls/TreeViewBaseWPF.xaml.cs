/*
 * Extends the WPF TreeView, bound to an ObservableCollection of TreeViewNodeViewModel, with
 * slow-click rename, Ctrl-click multi-selection, first-letter search among siblings, and saving
 * and restoring expansion state by node path. Mouse and key handlers find the TreeViewItem under
 * the event source by walking the visual tree, then act on its view model, largely through
 * SelectedNode. A rename starts in BeginEdit, which raises BeforeRenameEdit and puts the node into
 * edit mode. When the edit text box loses focus, AfterRenameEdit is raised and ConfirmEdit is
 * called. Derived classes supply menus and click handling through the virtual ShowPopupMenu and
 * HandleNodeClick, and opt into multi-selection by overriding AllowMultipleSelect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.BaseControls.ImageList;
using Selmerel.Core;
using Selmerel.UserInterface;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;

namespace Selmerel.BaseControls
{
    public partial class TreeViewBaseWPF : TreeView
    {
        /// <summary>
        /// Internal TreeView property read by reflection; it is null when not found, and then
        /// AllowMultiSelection wires nothing.
        /// </summary>
        private static readonly PropertyInfo? IsSelectionChangeActiveProperty =
            typeof(System.Windows.Controls.TreeView).GetProperty("IsSelectionChangeActive",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        
        protected const string ELEMENT_NAME = "Column";
        protected const string COMPOSITE_COMPONENT_NAME = "CompositeFieldComponent";
        protected const string OBJECT_NAME = "Table";
        protected const string REF_OBJECT_NAME = "Ref";
        protected const string CHILD_OBJECT_NAME = "Child";

        /// <summary>
        /// Times the gap between two single left clicks on the same node, for slow-click rename.
        /// </summary>
        private Stopwatch stopWatch = new Stopwatch();
        private TreeViewNodeViewModel _selectedNode;
        /// <summary>
        /// Containers marked selected by Ctrl-clicks; only the handler added in AllowMultiSelection
        /// maintains this list.
        /// </summary>
        public List<TreeViewItem> SelectedItems = new List<TreeViewItem>();

        public string PathSeparator { get; set; } = ".";

        /// <summary>
        /// Expanded flag per node FullPath, filled by SaveTreeState and read by LoadTreeState.
        /// </summary>
        private readonly Dictionary<string, bool> treeState = new Dictionary<string, bool>();

        public ObservableCollection<TreeViewNodeViewModel> TreeItems { get; set; } = new();

        public TreeViewBaseWPF()
        {
            InitializeComponent();
            MouseUp += TreeViewWPF_MouseUp;
            ContextMenuOpening += TreeViewBaseWPF_ContextMenuOpening;
            PreviewMouseLeftButtonDown += DbObjectTree_PreviewMouseLeftButtonDown;

            // The default view of an ObservableCollection is a ListCollectionView, so this cast
            // holds; sorting through TreeViewNodeSorter goes through this view.
            ListCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(TreeItems);

            KeyUp += TreeViewNode_KeyUp;

            ItemsSource = TreeItems;

            // AllowMultipleSelect is virtual, so a derived override is the one consulted here,
            // before the derived constructor body has run.
            if (AllowMultipleSelect == true)
            {
                TreeViewBaseWPF.AllowMultiSelection(this);
            }
        }

        private void TreeViewBaseWPF_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // With fewer than two items selected, the menu targets the item under the pointer,
            // which is selected first; otherwise the whole SelectedItems list goes to
            // ShowPopupMenu.
            if (!AllowMultipleSelect || SelectedItems.Count < 2)
            {
                var dependencyObj = e.OriginalSource as UIElement;

                var treeViewItem = TreeViewItemFromChild(dependencyObj);
                if (treeViewItem is null)
                {
                    // Nothing under the pointer, so the event is marked handled and no menu opens
                    // on empty space.
                    e.Handled = true;
                    return;
                }

                if (treeViewItem.DataContext is TreeViewNodeViewModel column)
                {
                    SelectedNode = column;
                }

                treeViewItem.IsSelected = true;

                ShowPopupMenu(treeViewItem);
                // Marking the event handled keeps the control's own ContextMenu from opening on
                // top of ShowPopupMenu.
                e.Handled = true;
            }
            else
            {
                ShowPopupMenu(SelectedItems);
            }
        }

        protected ListCollectionView? ListCollectionView { get; }

        public bool IsCheckable { get; set; }

        public IComparer? TreeViewNodeSorter
        {
            get => ListCollectionView?.CustomSort;
            set
            {
                // A null sorter is ignored, leaving any existing CustomSort in place.
                if (value == null)
                {
                    return;
                }

                ListCollectionView!.CustomSort = value;
            }
        }

        void DbObjectTree_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var dependencyObj = e.OriginalSource as UIElement;

            var item = TreeViewItemFromChild(dependencyObj);
            if (item is null)
            {
                return;
            }

            // A click on a tree item whose data is not a node view model, outside any TextBox,
            // ends an active rename by taking focus from the edit box.
            if (item?.DataContext is not TreeViewNodeViewModel && !IsRenameTextBoxClick(e.OriginalSource))
            {
                HandleNodeEndRename();
            }

            if (item?.DataContext is not TreeViewNodeViewModel node)
            {
                return;
            }

            // Only the first click of a sequence reaches HandleNodeClick; the second click of a
            // double click stops here.
            if (e.ClickCount != 1)
            {
                return;
            }

            HandleNodeClick(node);
        }

        private void HandleNodeEndRename()
        {
            if (SelectedNode is { IsEditing: true})
            {
                // Moving focus to the tree raises LostFocus on the edit TextBox, which runs
                // TextBox_LostFocus and confirms the edit.
                Focus();
            }
        }

        /// <summary>
        /// Walks visual parents from the click source and returns true if any ancestor is a
        /// TextBox, such as the rename box.
        /// </summary>
        private bool IsRenameTextBoxClick(object source)
        {
            DependencyObject? current = source as DependencyObject;

            while (current != null)
            {
                if (current is TextBox)
                {
                    return true;
                }

                current = VisualTreeHelper.GetParent(current);
            }

            return false;
        }

        void TreeViewWPF_MouseUp(object sender, MouseButtonEventArgs e)
        {
            HandeTreeViewNodeMouseUp(sender, e);
        }

        TreeViewNodeViewModel nextForEditNode { get; set; }

        /// <summary>
        /// Slow-click rename: a left click on the node that got the previous counted click, more
        /// than 500 and less than 1000 ms later, starts editing. Example: click node N at 0 ms,
        /// then again at 700 ms, and BeginEdit runs. A second click at 300 ms or 1200 ms starts no
        /// edit, but the timer restarts from that click.
        /// </summary>
        protected virtual void HandeTreeViewNodeMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (JaldaLinContext.IsCloudDeployment) return; 

            var dependencyObj = e.OriginalSource as UIElement;

            var item = TreeViewItemFromChild(dependencyObj);

            if (item?.DataContext is not TreeViewNodeViewModel node)
            {
                return;
            }

            // Double clicks and clicks on the expander toggle return before the stopwatch
            // restarts, so they neither start nor reset the timing.
            if (e.ClickCount == 2 || e.OriginalSource is System.Windows.Controls.Primitives.ToggleButton)
            {
                return;
            }

            if (node.IsEditing || e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            if (node == nextForEditNode)
            {
                var elapsedTimeMs = stopWatch.ElapsedMilliseconds;
                if (elapsedTimeMs > 500 && elapsedTimeMs < 1000)
                {
                    // BeginEdit acts on SelectedNode, not directly on node.
                    BeginEdit();
                }
            }

            stopWatch.Restart();
            nextForEditNode = node;
        }

        /// <summary>
        /// Always reports true and discards assignments; multi-selection is governed by
        /// AllowMultipleSelect.
        /// </summary>
        public bool MultiSelect
        {
            get => true;
            set { }
        }

        public virtual bool AllowMultipleSelect => false;

        /// <summary>
        /// Adds a MouseLeftButtonUp handler that keeps SelectedItems as a multi-selection on top of
        /// TreeView's single selection. Example: with SelectedItems holding A and B, a Ctrl-click
        /// on C gives A, B and C, all highlighted. A Ctrl-click on B then removes and unselects B.
        /// A plain click on C unselects all others and leaves only C.
        /// </summary>
        public static void AllowMultiSelection(TreeViewBaseWPF treeView)
        {
            if (IsSelectionChangeActiveProperty is null)
            {
                return;
            }

            treeView.MouseLeftButtonUp += (_,_) =>
            {
                // SelectedItem is normally the bound data item, so when it is not already a
                // TreeViewItem its container is found with FindTreeViewItem.
                var selectedItem = treeView?.SelectedItem as System.Windows.Controls.TreeViewItem
                    ?? (treeView?.SelectedItem is { } selectedData ? treeView.FindTreeViewItem(treeView, selectedData) : null);
                if (selectedItem == null)
                {
                    return;
                }

                if(Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    // While this flag is true, TreeView skips its own selection change, so
                    // re-marking the saved items does not make each one replace the single
                    // SelectedItem; the previous value is restored afterwards.
                    var selectionChangeActive = IsSelectionChangeActiveProperty.GetValue(treeView, null);
                    IsSelectionChangeActiveProperty.SetValue(treeView, true, null);

                    treeView.SelectedItems.ForEach(item => item.IsSelected = true);
                    IsSelectionChangeActiveProperty.SetValue(treeView, selectionChangeActive, null);
                }
                else
                {
                    treeView.SelectedItems.ForEach(item => item.IsSelected = item == selectedItem);
                    treeView.SelectedItems.Clear();
                }

                // Clicking an item already in the list toggles it off; otherwise it is added.
                if (!treeView.SelectedItems.Contains(selectedItem))
                    treeView.SelectedItems.Add(selectedItem);
                else
                {
                    selectedItem.IsSelected = false;
                    treeView.SelectedItems.Remove(selectedItem);
                }
            };
        }

        protected virtual void HandleNodeClick(TreeViewNodeViewModel node)
        {

        }

        protected internal SelmerelDynamicImage GetNodeImage(string imageKey)
        {
            // A null key gives null without consulting ImageList, and a null ImageList also gives
            // null.
            return imageKey == null ? null : ImageList?.GetImage(imageKey);
        }

        public TreeViewNodeViewModel? TopNode => TreeItems?.FirstOrDefault();

        /// <summary>
        /// Reads TreeView's SelectedItem when it is a node view model, falling back to the last
        /// node assigned here; setting marks the node selected and scrolls to it.
        /// </summary>
        public TreeViewNodeViewModel SelectedNode
        {
            get => SelectedItem as TreeViewNodeViewModel ?? _selectedNode;
            set
            {
                _selectedNode = value;

                if (_selectedNode != null)
                {
                    _selectedNode.IsSelected = true;
                    ScrollIntoView(_selectedNode);
                }
            }
        }
        
        public void ScrollIntoView(TreeViewNodeViewModel node)
        {
            // Ancestors are expanded first, so that the node's container can exist before
            // FindTreeViewItem searches for it.
            ExpandAncestors(node);
            FindTreeViewItem(this, node)?.BringIntoView();
        }

        /// <summary>
        /// Depth-first search through generated containers: the container itself, then its direct
        /// container for the item, then recursion into each child container. Items whose containers
        /// have not been generated, such as under collapsed or virtualized branches, are not found,
        /// and the result is null.
        /// </summary>
        TreeViewItem? FindTreeViewItem(ItemsControl? container, object item)
        {
            if (container == null)
            {
                return null;
            }

            if (container.DataContext == item)
            {
                return container as TreeViewItem;
            }

            if (container.ItemContainerGenerator.ContainerFromItem(item) is TreeViewItem tvi)
            {
                return tvi;
            }

            foreach (var i in container.Items)
            {
                if (container.ItemContainerGenerator.ContainerFromItem(i) is ItemsControl childContainer)
                {
                    var itemTvi = FindTreeViewItem(childContainer, item);
                    if (itemTvi != null)
                    {
                        return itemTvi;
                    }
                }
            }

            return null;
        }

        public void CollapseAll()
        {
            foreach (var item in TreeItems)
            {
                item.CollapseAll();
            }
        }

        public void ExpandAll()
        {
            foreach (var item in TreeItems)
            {
                item.ExpandAll();
            }
        }

        public void ExpandAncestors(TreeViewNodeViewModel? node)
        {
            // Starts from the parent, so the node's own IsExpanded is left unchanged.
            node = node?.ParentNode;
            while (node != null)
            {
                node.IsExpanded = true;
                node = node.ParentNode;
            }
        }

        public ImageListWPF ImageList { get; set; }

        public event EventHandler<RenameNodeEventArgs>? BeforeRenameEdit;
        public event EventHandler<RenameNodeEventArgs>? AfterRenameEdit;

        /// <summary>
        /// BeforeRenameEdit handlers get the current header as Label and can set CancelEdit to keep
        /// the node out of edit mode.
        /// </summary>
        public void BeginEdit()
        {
            if (SelectedNode == null)
            {
                return;
            }

            var args = new RenameNodeEventArgs(SelectedNode)
            {
                Label = SelectedNode.HeaderText ?? string.Empty
            };

            BeforeRenameEdit?.Invoke(this, args);

            if (!args.CancelEdit)
            {
                SelectedNode?.BeginEdit();
            }
        }

        protected virtual void ShowPopupMenu(TreeViewItem node)
        {
        }

        protected virtual void ShowPopupMenu(IList<TreeViewItem> items)
        {
        }

        /// <summary>
        /// Walks visual parents until it reaches a TreeViewItem; a parent that is not a UIElement
        /// ends the walk with null.
        /// </summary>
        public TreeViewItem? TreeViewItemFromChild(UIElement child)
        {
            var parent = child;
            while (parent != null && parent is not TreeViewItem)
            {
                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }
            
            return parent as TreeViewItem;
        }

        /// <summary>
        /// Hit-tests at point, given in the coordinates of reference, then climbs to the enclosing
        /// TreeViewItem, or returns null for empty space.
        /// </summary>
        public TreeViewItem? GetNodeAt(Visual reference, Point point)
        {
            var control = VisualTreeHelper.HitTest(reference, point)?.VisualHit;
            while (control is not null && control is not TreeViewItem)
            {
                control = VisualTreeHelper.GetParent(control);
            }

            return control as TreeViewItem;
        }

        protected void ClearTreeState()
        {
            treeState.Clear();
        }

        /// <summary>
        /// Stores IsExpanded keyed by FullPath, overwriting any earlier entry, so nodes that share
        /// a FullPath share one entry. With recursive set, the whole subtree is recorded.
        /// </summary>
        protected void SaveTreeState(TreeViewNodeViewModel? node, bool recursive = true)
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
                foreach (var child in node.TreeItems)
                {
                    if (child != null)
                    {
                        var childNode = child;
                        SaveTreeState(childNode, true);
                    }
                }
            }
        }

        /// <summary>
        /// Only expands nodes saved as expanded and never collapses; paths with no entry keep their
        /// current state. Children are first copied to a list, then each gets ParentNode and
        /// TreeView set to this tree before it is processed in turn.
        /// </summary>
        protected void LoadTreeState(TreeViewNodeViewModel node)
        {
            if (treeState.ContainsKey(node.FullPath))
            {
                if (treeState[node.FullPath])
                {
                    node.IsExpanded = true;
                }
            }

            var children = new List<TreeViewNodeViewModel>();
            foreach (var child in node.TreeItems)
            {
                if (child != null)
                {
                    var childNode = child;
                    children.Add(childNode);
                }
            }

            foreach (var child in children)
            {
                if (child != null)
                {
                    var childNode = child;
                    childNode.ParentNode = node;
                    childNode.TreeView = this;
                    LoadTreeState(childNode);
                }
            }
        }

        /// <summary>
        /// Subscribes the commit and Escape handlers while the edit box is visible and unsubscribes
        /// them when it is hidden, so handlers do not pile up across edits.
        /// </summary>
        private void EditingTextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is not TextBox textBox)
            {
                return;
            }

            if (textBox.IsVisible)
            {
                textBox.Focus();
                textBox.SelectAll();
                textBox.LostFocus += TextBox_LostFocus;
                textBox.KeyDown += TextBox_KeyDown;
            }
            else
            {
                textBox.LostFocus -= TextBox_LostFocus;
                textBox.KeyDown -= TextBox_KeyDown;
            }
        }

        /// <summary>
        /// Type-to-find among siblings: a key selects the first sibling whose header starts with
        /// the key name and queues the other matches, and pressing the same key again selects the
        /// next queued one. Example: with siblings Alpha, Apple and Avocado, pressing A selects
        /// Alpha, then Apple, then Avocado. The next A finds the queue empty, so a rescan selects
        /// Alpha again. Names come from Key.ToString(), so digit keys give strings like "D1".
        /// </summary>
        void TreeViewNode_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.OriginalSource is not UIElement dependencyObj)
            {
                return;
            }

            // Top-level nodes without a ParentNode and nodes being renamed are skipped; the search
            // state lives on the parent node.
            if (TreeViewItemFromChild(dependencyObj)?.DataContext is not TreeViewNodeViewModel { ParentNode: not null } node ||
                node.IsEditing)
            {
                return;
            }

            var treeViewNodeViewModels = node.ParentNode.TreeItems;
            var key = e.Key.ToString();

            if (key == node.ParentNode.PreviousKey && node.ParentNode.FoundNodes.Count > 0)
            {
                node.ParentNode.FoundNodes.Dequeue().IsSelected = true;
                return;
            }

            node.ParentNode.FoundNodes.Clear();
            node.ParentNode.PreviousKey = key;
            var selected = false;

            foreach (var treeViewNodeViewModel in treeViewNodeViewModels)
            {
                if (treeViewNodeViewModel?.HeaderText?.StartsWith(key, StringComparison.InvariantCultureIgnoreCase) ==
                    true)
                {
                    if (!selected)
                    {
                        treeViewNodeViewModel.IsSelected = true;
                        selected = true;
                    }
                    else
                    {
                        node.ParentNode.FoundNodes.Enqueue(treeViewNodeViewModel);
                    }
                }
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is not TextBox textBox ||  textBox?.DataContext is not TreeViewNodeViewModel column)
            {
                return;
            }

            // AfterRenameEdit handlers see the typed TempName as Label, and their CancelEdit is
            // passed to ConfirmEdit.
            var args = new RenameNodeEventArgs(column)
            {
                Label = column.TempName ?? string.Empty
            };

            AfterRenameEdit?.Invoke(this, args);

            column.ConfirmEdit(args.CancelEdit);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender is not TextBox textBox || textBox?.DataContext is not TreeViewNodeViewModel columnviewModel)
            {
                return;
            }

            // Escape selects the node and focuses the tree, which raises LostFocus and so takes
            // the same AfterRenameEdit and ConfirmEdit path as leaving the box.
            if (e.Key == Key.Escape)
            {
                columnviewModel.IsSelected = true;
                Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same subscribe-on-show and unsubscribe-on-hide wiring as
        /// EditingTextBox_IsVisibleChanged, for callers that already hold the TextBox.
        /// </summary>
        internal void NodeTextBoxVisibilityChanged(TextBox textBox)
        {
            if (textBox.IsVisible)
            {
                textBox.Focus();
                textBox.SelectAll();
                textBox.LostFocus += TextBox_LostFocus;
                textBox.KeyDown += TextBox_KeyDown;
            }
            else
            {
                textBox.LostFocus -= TextBox_LostFocus;
                textBox.KeyDown -= TextBox_KeyDown;
            }
        }
    }
}
