/*
 * A WPF tree item that shows its header text, description and image in an ImageTextBlock header,
 * and supports in-place renaming, type-ahead selection among siblings, and custom sorting of its
 * child view. The owning TreeViewWPF is found lazily and cached, first through logical parents and
 * then visual ones; it supplies node images, the path separator and the sorter. On Loaded the
 * header is built and the tree's sorter is copied. Setting IsEditing rebuilds the header. Once the
 * edit text box is shown it takes focus, and losing focus stores TempName, ends editing and raises
 * AfterRenameEdit; ConfirmEdit then copies TempName into HeaderText unless cancelled. Type-ahead
 * state (PreviousKey, FoundNodes) lives on the parent node, so all siblings share it.
 */
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPF;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using KeyDownEventArgs = System.Windows.Input.KeyEventArgs;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;
using KeyUpEventArgs = System.Windows.Input.KeyEventArgs;
using TextBox = System.Windows.Controls.TextBox;
using TreeViewItem = System.Windows.Controls.TreeViewItem;

namespace Selmerel.BaseControls
{
    public class TreeViewNode : TreeViewItem, ITreeViewNode
    {
        private ImageTextBlock _imageTextBlock;
        private string _text;
        private string _descText;
        private string _imageKey;
        private string _key;

        public string DisplayName { get; set; }

        public bool CanEdit { get; set; } = true;

        /// <summary>
        /// Times the gap between accepted left mouse-ups on this node; the stopwatch is first
        /// started by the Restart at the end of the handler, so the first click reads 0 ms.
        /// </summary>
        private Stopwatch stopWatch = new Stopwatch();
        private bool stopWatchRunning;

        public TreeViewNode()
        {
            Loaded += TreeViewNode_Loaded;
            KeyUp += TreeViewNode_KeyUp;
            ListCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(TreeItems);

            PreviewMouseUp += TreeViewNode_PreviewMouseUp;
        }

        private void TreeViewNode_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The nearest enclosing TreeViewNode of the clicked element must be this node, so
            // clicks inside a child's visuals, which bubble up here, are ignored; double-clicks
            // and clicks on the expander ToggleButton are ignored too.
            var item = GetParentTreeViewItem(e.OriginalSource as UIElement);
            if (item != this || e.ClickCount == 2 || e.OriginalSource is System.Windows.Controls.Primitives.ToggleButton)
                return;

            if (IsEditing || e.ChangedButton != MouseButton.Left) return;

            // Example: a click, then a second one 700 ms later, gives 700, which lies inside (500,
            // 1000), so editing starts; a second click after 300 ms or 1200 ms only restarts the
            // timer.
            var time2 = stopWatch.ElapsedMilliseconds;

            if (time2 > 500 && time2 < 1000)
                TreeView?.BeginEdit();

            stopWatch.Restart();
        }
        //store the previous key pressed
        private string PreviousKey { get; set; }

        //store the users' found nodes based on character pressed
        private Queue<TreeViewNode> FoundNodes { get; } = new();

        /// <summary>
        /// Handles only key-ups raised on this node itself, so events bubbling from descendants or
        /// the edit text box are skipped. The key name from Key.ToString() (Key.A gives "A") is
        /// matched case-insensitively against the start of each sibling's HeaderText. Example:
        /// siblings Apple, Avocado and Banana; the first A selects Apple and queues Avocado; the
        /// second A dequeues and selects Avocado; the third A finds the queue empty and searches
        /// again, selecting Apple.
        /// </summary>
        private void TreeViewNode_KeyUp(object sender, KeyDownEventArgs e)
        {
            if (sender != e.OriginalSource)
                return;

            // Nodes without a parent TreeViewNode get no type-ahead.
            if (ParentNode == null) return;

            ItemCollection nodes = ParentNode.Items;

            var key = e.Key.ToString();

            //go through already found nodes
            if (key == ParentNode.PreviousKey && ParentNode.FoundNodes.Count > 0)
            {
                ParentNode.FoundNodes.Dequeue().IsSelected = true;
                return;
            }

            //clear the already found nodes bc of keypress change
            ParentNode.FoundNodes.Clear();
            ParentNode.PreviousKey = key;

            bool selectedOne = false;

            // The foreach casts every item of the parent's Items to TreeViewNode, so the parent
            // must hold only TreeViewNode items (or nulls, which the null-conditional skips).
            foreach (TreeViewNode node in nodes)
            {
                if (node?.HeaderText?.StartsWith(key, StringComparison.InvariantCultureIgnoreCase) == true)
                {
                    if (!selectedOne)
                    {
                        node.IsSelected = true;
                        selectedOne = true;
                    }
                    else
                        ParentNode.FoundNodes.Enqueue(node);
                }
            }
        }

        public TreeViewNode(string headerText) : this()
        {
            HeaderText = headerText;
        }

        public TreeViewNode(string headerText, string descText) : this(headerText)
        {
            DescText = descText;
        }

        /// <summary>
        /// Passing a tree here fills the TreeView cache, so the lazy parent search is skipped.
        /// </summary>
        public TreeViewNode(string headerText, string descText = null, TreeViewWPF treeView = null)
            : this(headerText, descText)
        {
            TreeView = treeView;
        }

        /// <summary>
        /// Position in the parent's Items, or -1 when there is no parent node or the node is not in
        /// that list.
        /// </summary>
        public int Index => ParentNode?.Items?.IndexOf(this) ?? -1;

        protected ListCollectionView ListCollectionView { get; }

        /// <summary>
        /// Sorting applies to the default view over TreeItems, not Items. Null assignments are
        /// ignored, so a sorter cannot be removed through this property.
        /// </summary>
        public IComparer TreeViewNodeSorter
        {
            get => ListCollectionView?.CustomSort;
            set
            {
                if (value == null)
                    return;

                ListCollectionView.CustomSort = value;
            }
        }

        private TreeViewWPF treeView = null;

        /// <summary>
        /// Only a non-null result is cached, so a node without a tree searches again on each read.
        /// </summary>
        public TreeViewWPF TreeView
        {
            get
            {
                if (treeView == null)
                    treeView = GetParentTreeView(this);
                return treeView;
            }
            set { treeView = value; }
        }

        /// <summary>
        /// Walks logical Parent links through TreeViewNode ancestors until a TreeViewWPF is found;
        /// if an ancestor is neither, the chain breaks and null is returned.
        /// </summary>
        public TreeViewWPF GetParentTreeView(TreeViewNode item)
        {
            var parentSearch = item.Parent;
            while (parentSearch != null && !(parentSearch is TreeViewWPF))
            {
                var parentElement = parentSearch as TreeViewNode;
                parentSearch = parentElement?.Parent;
            }

            return parentSearch as TreeViewWPF;
        }

        /// <summary>
        /// Joins header texts from the root down using logical parents; blank headers are skipped.
        /// Example: a &gt; b &gt; c with no tree gives "a.b.c".
        /// </summary>
        public virtual string FullPath
        {
            get
            {
                var tree = GetTree(this);
                var reversedPath = new List<string>();
                var current = this;

                while (current != null)
                {
                    if (!string.IsNullOrEmpty(current.HeaderText))
                    {
                        reversedPath.Add(current.HeaderText);
                    }

                    current = current.Parent as TreeViewNode;
                }

                reversedPath.Reverse();
                return string.Join(tree?.PathSeparator ?? ".", reversedPath);
            }
        }

        public IReadOnlyList<TreeViewNode> Nodes
        {
            get
            {
                // Builds a list on the UI thread, so the result can be read from other threads and
                // iterated while children change; non-TreeViewNode items are left out.
                return Dispatcher.Invoke(() => Items.OfType<TreeViewNode>().ToList());
            }
        }

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// Before the header block exists, the value is only stored; ResetTextNode applies it once
        /// the node loads.
        /// </summary>
        public string HeaderText
        {
            get { return _text; }
            set
            {
                _text = value;
                if (_imageTextBlock != null)
                {
                    _imageTextBlock.Text = value;
                }
            }
        }

        public string DescText
        {
            get { return _descText; }
            set
            {
                _descText = value;
                if (_imageTextBlock != null)
                {
                    _imageTextBlock.Text2 = value;
                }
            }
        }

        public string ImageKey
        {
            get { return _imageKey; }
            set
            {
                _imageKey = value;
                if (_imageTextBlock != null)
                {
                    _imageTextBlock.Image = GetNodeImage();
                }
            }
        }

        public string Text => HeaderText;

        private void TreeViewNode_Loaded(object sender, RoutedEventArgs e)
        {
            // Resolves and caches the tree before the header is built, because the image lookup
            // needs it.
            GetTree(this);
            ResetTextNode();

            TreeViewNodeSorter = TreeView?.TreeViewNodeSorter;

            Margin = new Thickness(0, 3, 0, 3);
        }

        private SelmerelDynamicImage GetNodeImageCtrl()
        {
            return GetTree(this)?.GetNodeImage(ImageKey);
        }

        /// <summary>
        /// Returns the cached or logically found tree; otherwise it searches the visual ancestors
        /// of the given control and caches the result.
        /// </summary>
        protected TreeViewWPF GetTree(FrameworkElement control)
        {
            if (TreeView != null)
                return TreeView;
            TreeView = control?.FindVisualParent<TreeViewWPF>();
            return TreeView;
        }

        /// <summary>
        /// Builds or refreshes the ImageTextBlock header. It returns early when text, description
        /// and image key are all blank, and when Header holds some other content, so that content
        /// is not replaced. The IsVisibleChanged handler is attached only when a new block is
        /// created, so refreshes do not attach it twice.
        /// </summary>
        private void ResetTextNode()
        {
            if (CheckImageAndTextBlockDataExists()) return;

            if (Header != null && !(Header is ImageTextBlock)) return;

            var image = GetNodeImage();
            const bool showText2 = true;
            _imageTextBlock = Header as ImageTextBlock ??
                              new ImageTextBlock(HeaderText, DescText, image, showText2);

            if (Header is ImageTextBlock itb)
            {
                itb.Text = HeaderText;
                itb.Text2 = _descText;
                itb.Image = image;
                itb.ShowText2 = showText2;
            }
            else
            {
                Header = _imageTextBlock;
                _imageTextBlock.ImageKey = ImageKey;
                _imageTextBlock.TextBox.IsVisibleChanged += TextBox_IsVisibleChanged;
            }

            // While editing, the node is deselected and the text box starts with the current
            // header, or empty when the header is null.
            if (IsEditing)
            {
                IsSelected = false;
                _imageTextBlock.TextBox.Text = HeaderText ?? string.Empty;
            }

            _imageTextBlock.IsEditing = IsEditing;
        }

        /// <summary>
        /// True when header text, description and image key are all null or whitespace.
        /// </summary>
        private bool CheckImageAndTextBlockDataExists()
        {
            return string.IsNullOrWhiteSpace(HeaderText) &&
                   string.IsNullOrWhiteSpace(_descText) &&
                   string.IsNullOrWhiteSpace(_imageKey);
        }

        private SelmerelDynamicImage GetNodeImage() => GetNodeImageCtrl();

        /// <summary>
        /// Recurses depth-first over the snapshot from Nodes.
        /// </summary>
        public void CollapseAll()
        {
            Collapse();
            foreach (TreeViewNode node in Nodes)
            {
                node.CollapseAll();
            }
        }

        public void ExpandAll()
        {
            Expand();
            foreach (TreeViewNode node in Nodes)
            {
                node.ExpandAll();
            }
        }

        public void Expand()
        {
            IsExpanded = true;
        }

        public void Collapse()
        {
            IsExpanded = false;
        }

        //Gets the parent node in normal cases or retrieves the fields if
        //the parent get corrupted in runtime scenarios
        public TreeViewNode ParentNode
        {
            // The visual search wins when it finds a parent; the stored field is used only when it
            // finds none, for example for a node outside the visual tree.
            get { return GetParentTreeViewItem(this) ?? _parentNode; }
            set
            {
                _parentNode = value;
            }
        }

        /// <summary>
        /// Starts at the element's visual parent and climbs until it meets a TreeViewNode or any
        /// TreeView. Reaching a TreeView, or the top of the visual tree, yields null, so top-level
        /// nodes have no parent node.
        /// </summary>
        public TreeViewNode GetParentTreeViewItem(UIElement element)
        {
            var parentElement = VisualTreeHelper.GetParent(element);

            while (parentElement != null &&
                   !(parentElement is TreeViewNode) &&
                   !(parentElement is System.Windows.Controls.TreeView))
            {
                parentElement = VisualTreeHelper.GetParent(parentElement);
            }

            return parentElement as TreeViewNode;
        }

        /// <summary>
        /// Does nothing when no parent node is found.
        /// </summary>
        public void Remove()
        {
            var node = ParentNode;
            node?.Remove(this);
        }

        /// <summary>
        /// WPF does not allow Items to be changed while ItemsSource is set, so in that case the
        /// node goes into TreeItems.
        /// </summary>
        public void Add(TreeViewNode node)
        {
            if (ItemsSource != null)
                TreeItems.Add(node);
            else
                Items.Add(node);
        }

        public void Remove(TreeViewNode node)
        {
            if (ItemsSource != null)
                TreeItems.Remove(node);
            else
                Items.Remove(node);
        }

        /// <summary>
        /// When CanEdit is false, the flag is forced to false. Either way the header is rebuilt,
        /// which shows or hides the edit box.
        /// </summary>
        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                if (!CanEdit)
                {
                    _isEditing = false;
                    ResetTextNode();
                    return;
                }

                _isEditing = value;
                ResetTextNode();
            }
        }

        public string TempName { get; set; }

        public void BeginEdit()
        {
            IsEditing = true;
        }

        /// <summary>
        /// Moving focus to the node takes it from the edit box; TextBox_LostFocus then stores
        /// TempName, ends editing and raises AfterRenameEdit.
        /// </summary>
        public void EndEdit()
        {
            IsSelected = true;
            Focus();
        }

        /// <summary>
        /// Handlers are attached when the box appears and detached when it hides, so each editing
        /// session has exactly one subscription.
        /// </summary>
        private void TextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is TextBox tb)) return;

            if (tb.IsVisible)
            {
                tb.Focus();
                tb.SelectAll();
                tb.LostFocus += TextBox_LostFocus;
                tb.KeyDown += TextBox_KeyDown;
            }
            else
            {
                tb.LostFocus -= TextBox_LostFocus;
                tb.KeyDown -= TextBox_KeyDown;
            }
        }

        /// <summary>
        /// Enter ends editing indirectly, by focusing the node so the text box loses focus.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox)) return;

            if (e.Key == System.Windows.Input.Key.Enter)
            {
                IsSelected = true;
                Focus();
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox txtBox))
                return;

            // TempName is captured before editing ends; HeaderText stays unchanged until
            // ConfirmEdit is called.
            TempName = txtBox.Text;
            IsEditing = false;

            AfterRenameEdit?.Invoke(this,new RenameNodeEventArgs(this));
        }

        /// <summary>
        /// Example: TempName "Report" without cancel sets HeaderText to "Report", and its setter
        /// updates the header block; with cancel the old header is kept.
        /// </summary>
        public void ConfirmEdit(bool cancel = false)
        {
            if (!cancel)
            {
                HeaderText = TempName;
            }
            IsEditing = false;
        }

        private TreeViewNode _parentNode;
        private bool _isEditing;

        public event EventHandler<RenameNodeEventArgs> AfterRenameEdit;

        /// <summary>
        /// Holds the children when ItemsSource is in use, and is also the source of the sorted
        /// ListCollectionView.
        /// </summary>
        public ObservableCollection<TreeViewItem> TreeItems = new ObservableCollection<TreeViewItem>();
    }
}
