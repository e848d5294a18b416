/*
 * A data-bound view-model for a tree node. It holds header, description, image, selection, check,
 * expansion, edit and visibility state, and raises change notifications through ViewModelBase's
 * OnPropertyChanged. Children live in TreeItems; their default collection view receives the owning
 * tree's sorter at construction. Add sets a child's ParentNode and TreeView before inserting it,
 * and Add, Remove and the IsExpanded and Visible notifications go through the application
 * dispatcher. Renaming runs BeginEdit, which copies the header into TempName, then ConfirmEdit,
 * which applies it unless cancelled and raises AfterRenameEdit. Expanding raises Expanded so
 * children can be filled on demand.
 */
using Selmerel.UserInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using KeyDownEventArgs = System.Windows.Input.KeyEventArgs;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;

namespace Selmerel.BaseControls
{
    using Application = System.Windows.Application;
    using KeyEventHandler = System.Windows.Input.KeyEventHandler;
    using KeyUpEventArgs = System.Windows.Input.KeyEventArgs;
    using RoutedEventArgs = System.Windows.RoutedEventArgs;

    public class TreeViewNodeViewModel : ViewModelBase, ITreeViewNode
    {
        private string headerText;
        private string descriptionText;
        private string tempName;
        private string toolTip;
        private ImageSource sourceImage;
        private string imageKey;
        private bool isExpanded;
        private bool isEditing;
        private bool visible = true;
        private bool isChecked;
        private bool isSelected;
        private bool isCheckable;
        private SolidColorBrush _foreground;
        private SolidColorBrush _background;

        public ObservableCollection<TreeViewNodeViewModel> TreeItems { get; set; } = new();

        public bool CanEdit { get; set; } = true;

        public Queue<TreeViewNodeViewModel> FoundNodes { get; } = new();

        /// <summary>
        /// treeView must not be null, because IsCheckable is read from it directly; the sorter is
        /// copied once here, so later changes to the tree's sorter do not reach this node.
        /// </summary>
        public TreeViewNodeViewModel(TreeViewBaseWPF treeView)
        {
            this.TreeView = treeView;
            IsCheckable = treeView.IsCheckable;
            ListCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(TreeItems);
            TreeViewNodeSorter = TreeView?.TreeViewNodeSorter;
        }

        /// <summary>
        /// This is the ListCollectionView of Node.Nodes
        /// </summary>
        protected ListCollectionView ListCollectionView { get; }

        /// <summary>
        /// Applies sorter to ListCollectionView of Node.Nodes
        /// </summary>
        public IComparer TreeViewNodeSorter
        {
            // A null sorter is ignored, so the children keep insertion order until a real comparer
            // is set.
            get => ListCollectionView?.CustomSort;
            set
            {
                if (value == null)
                    return;

                ListCollectionView.CustomSort = value;
            }
        }

        public TreeViewNodeViewModel(string text, TreeViewBaseWPF treeView) : this(treeView)
        {
            this.HeaderText = text;
        }

        public TreeViewNodeViewModel(string text, string descText, TreeViewBaseWPF treeView) : this(text, treeView)
        {
            this.DescText = descText;
        }

        public TreeViewNodeViewModel ParentNode { get; set; }

        public bool IsCheckable
        {
            get => isCheckable;
            set
            {
                bool oldValue = this.IsCheckable;
                isCheckable = value;
                this.OnPropertyChanged(oldValue, this.IsCheckable, nameof(this.IsCheckable));
            }
        }

        public string HeaderText
        {
            get => this.headerText;

            set
            {
                string oldValue = this.headerText;
                this.headerText = value;
                this.OnPropertyChanged(oldValue, headerText, nameof(this.HeaderText));
            }
        }

        public string DescText
        {
            get => this.descriptionText;

            set
            {
                string oldValue = this.descriptionText;
                this.descriptionText = value;
                this.OnPropertyChanged(oldValue, descriptionText, nameof(this.DescText));
            }
        }

        public string TempName
        {
            get => this.tempName;

            set
            {
                string oldValue = this.tempName;
                this.tempName = value;
                this.OnPropertyChanged(oldValue, tempName, nameof(this.TempName));
            }
        }

        public string Key { get; set; }

        public string ToolTip
        {
            get => this.toolTip;
            set
            {
                string oldValue = this.toolTip;
                this.toolTip = value;
                this.OnPropertyChanged(oldValue, toolTip, nameof(this.ToolTip));
            }
        }

        public TreeViewBaseWPF TreeView { get; set; }

        public bool IsSelected
        {
            get => this.isSelected;

            set
            {
                bool oldValue = this.IsSelected;
                this.isSelected = value;
                this.OnPropertyChanged(oldValue, isSelected, nameof(this.IsSelected));
            }
        }

        /// <summary>
        /// No notification for ImageKey itself; the lookup assigns SourceImage, which notifies, and
        /// yields null when there is no tree or no image for the key.
        /// </summary>
        public string ImageKey
        {
            get => this.imageKey;
            set
            {
                this.imageKey = value;
                LoadSourceImage();
            }
        }

        public ImageSource SourceImage
        {
            get
            {
                return this.sourceImage;
            }
            set
            {
                var oldValue = this.sourceImage;
                this.sourceImage = value;
                this.OnPropertyChanged(oldValue, sourceImage, nameof(this.SourceImage));
            }
        }

        /// <summary>
        /// Repeats the image lookup with the current TreeView, so a key set before the node had a
        /// tree can be resolved afterwards.
        /// </summary>
        public void SetImageSource()
        {
            SourceImage = TreeView?.GetNodeImage(this.ImageKey)?.Source;
        }

        /// <summary>
        /// Follows ParentNode links, not the visual tree. Example: a &gt; b &gt; c under a tree
        /// whose separator is "/" gives "a/b/c"; blank headers are skipped, and "." is used when
        /// there is no tree.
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

                    current = current.ParentNode;
                }

                reversedPath.Reverse();
                return string.Join(tree?.PathSeparator ?? ".", reversedPath);
            }
        }

        /// <summary>
        /// A stored value, not computed from the node's position in its parent.
        /// </summary>
        public int Index { get; set; }

        public void BeginEdit()
        {
            // TempName is seeded even when CanEdit keeps IsEditing false.
            TempName = this.HeaderText;
            IsEditing = true;
        }

        public void ConfirmEdit(bool cancel = false)
        {
            if (!cancel)
            {
                HeaderText = TempName;
            }
            IsEditing = false;

            // Raised on cancel as well as on commit.
            this.AfterRenameEdit?.Invoke(this, new RenameNodeEventArgs(this));
        }

        public void EndEdit()
        {
            IsSelected = true;
            // Commits, never cancels: HeaderText becomes TempName.
            ConfirmEdit();
        }

        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                // Equal values return early, so Expanded fires only on a change from collapsed to
                // expanded, after the notification has run synchronously on the UI thread.
                if (value == IsExpanded)
                    return;

                var oldValue = isExpanded;
                isExpanded = value;
                //Must use the dispatcher here to elimnate random issues with focus and the visual tree in WPF and this ViewModel
                System.Windows.Application.Current.Dispatcher.Invoke(() => OnPropertyChanged(oldValue, IsExpanded));
                //if someone indicated they want to know when a node is expanded, fire the event so the client may fill Nodes on demand
                if (value)
                    Expanded?.Invoke(this, new RoutedEventArgs());
            }
        }

        public bool IsEditing
        {
            get => isEditing;
            set
            {
                bool oldValue = this.IsEditing;
                if (!CanEdit)
                {
                    isEditing = false;
                }
                else
                {
                    isEditing = value;
                }

                // Notifies even when CanEdit forced the value to false.
                this.OnPropertyChanged(oldValue, this.IsEditing, nameof(this.IsEditing));
            }
        }

        public string Text
        {
            get => HeaderText;
        }

        public bool Visible
        {
            get => visible;
            set
            {
                var oldValue = this.Visible;
                visible = value;
                //Must use the dispatcher here to elimnate random issues with focus and the visual tree in WPF and this ViewModel
                Application.Current.Dispatcher.BeginInvoke(new Action(() => OnPropertyChanged(oldValue, this.Visible)));
            }
        }

        public string Name { get; set; }

        public SolidColorBrush Foreground
        {
            // With no brush set, the application resource ForegroundText is used, and FindResource
            // throws if it is missing; assigning null restores this fallback.
            get => 
                _foreground ?? (SolidColorBrush)Application.Current.FindResource("ForegroundText");
            
            set
            {
                var currentValue = this.Foreground;
                this._foreground = value;
                this.OnPropertyChanged(currentValue, this.Foreground,nameof(this.Foreground));
            }
        }

        public SolidColorBrush Background
        {
            // No fallback: null means no background brush.
            get => this._background;
            set
            {
                var currentValue = this.Background;
                this._background = value;
                this.OnPropertyChanged(currentValue, this.Background,nameof(this.Background));
            }
        }

        public FontWeight FontWeight { get; set; }
        public event EventHandler<RoutedEventArgs> Expanded;
        public event EventHandler<RenameNodeEventArgs> AfterRenameEdit;

        #region Other Stuff

        /// <summary>
        /// The argument is ignored; the node's own tree is returned.
        /// </summary>
        protected TreeViewBaseWPF GetTree(TreeViewNodeViewModel projectBaseNodeWpf)
        {
            return this.TreeView;
        }

        /// <summary>
        /// Parent and tree are set before the insert, so handlers reacting to the collection change
        /// see them. The node is not removed from any earlier parent, and its own children keep
        /// their TreeView.
        /// </summary>
        public void Add(TreeViewNodeViewModel node)
        {
            node.ParentNode = this;
            node.TreeView = this.TreeView;

            //Must use the dispatcher here to elimnate random issues with focus and the visual tree in WPF and this ViewModel
            Application.Current.Dispatcher.Invoke(() => this.TreeItems.Add(node));
        }

        public object Tag { get; set; }

        public bool IsChecked
        {
            get => isChecked;
            set
            {
                var oldValue = IsChecked;
                isChecked = value;

                // CheckedChanged fires only on a real change, and before the property
                // notification.
                if (oldValue != IsChecked)
                    CheckedChanged?.Invoke(this, EventArgs.Empty);

                this.OnPropertyChanged(oldValue, this.IsChecked, nameof(IsChecked));
            }
        }

        public event EventHandler CheckedChanged;
        /// <summary>
        /// Removes the node from its parent's TreeItems, or from the tree's top-level items when it
        /// has no parent. ParentNode is then cleared, while TreeView is kept.
        /// </summary>
        public void Remove()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (ParentNode != null)
                {
                    ParentNode.TreeItems.Remove(this);
                }
                else if (TreeView != null)
                {
                    TreeView.TreeItems.Remove(this);
                }

                ParentNode = null;
            });
        }

        public void Toggle()
        {
            IsExpanded = !IsExpanded;
        }

        public string PreviousKey { get; set; }
        #endregion

        public void CollapseAll()
        {
            Collapse();
            // Iterates TreeItems directly, depth-first; children must not be added or removed
            // during the walk.
            foreach (TreeViewNodeViewModel node in this.TreeItems)
            {
                node.CollapseAll();
            }
        }

        public void ExpandAll()
        {
            Expand();
            foreach (TreeViewNodeViewModel node in this.TreeItems)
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

        public void ExpandSubtree()
        {
        }

        /// <summary>
        /// Assigns the looked-up image to SourceImage, which raises its notification, and returns
        /// the same value.
        /// </summary>
        private ImageSource LoadSourceImage()
        {
            var foo = TreeView?.GetNodeImage(imageKey)?.Source;

            var r = foo;
            SourceImage = foo;
            return r;
        }
    }
}
