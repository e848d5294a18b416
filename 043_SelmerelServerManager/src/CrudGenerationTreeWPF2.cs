/*
 * Shows database tables as a checkbox tree of CRUD method nodes that are filled on demand, and
 * keeps CrudEndpoints in step with which method nodes are ticked. Build adds one table node per
 * table, with a placeholder child. Expanding or ticking a table swaps that placeholder for the
 * nodes returned by the table node's Fill. Checkbox clicks, caught at tree level while the control
 * is loaded, and selection changes both run through TreeAfterCheck. For a table it passes the tick
 * down to every method. For a method it records that endpoint, recomputes the table's tick and
 * raises TreeNodeSelectionChanged, while IsUpdating blocks re-entry during these changes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.ServerManager.Controls;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class CrudGenerationTreeWPF2 : ObjectTreeWPF
    {
        /// <summary>
        /// Holds the endpoint info of ticked method nodes, added through ConditionalInsert; Build
        /// empties it together with the tree, so it only reflects the current build.
        /// </summary>
        internal CrudEndpointsDictionary CrudEndpoints { get; } = new CrudEndpointsDictionary();
        /// <summary>
        /// Set while the tree itself changes a node's check or selection state; TreeAfterCheck
        /// returns at once while it is set, so cascaded ticks and programmatic selection are not
        /// handled as user clicks.
        /// </summary>
        private bool IsUpdating;
        private bool SelectionChangeInProgress;

        /// <summary>
        /// Signature of TreeNodeSelectionChanged; listeners receive the node that was ticked,
        /// selected or clicked.
        /// </summary>
        public delegate void SelectionChanged(TreeViewNodeViewModel treeNode);

        public CrudGenerationTreeWPF2()
        {
            InitializeComponent();
            ImageList = TreeImageManager.GetCrudImages();
            Loaded += CrudGenerationTreeWPF_Loaded;
            Unloaded += CrudGenerationTreeWPF_Unloaded;
        }

        /// <summary>
        /// Detaches the same three handlers the Loaded handler attaches, so a tree that is loaded
        /// again handles each click, expand or selection once.
        /// </summary>
        private void CrudGenerationTreeWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            SelectedItemChanged -= CrudGenerationTreeWPF2_SelectedItemChanged;
            RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(Tree_OnCheck));
            RemoveHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(Tree_Expanded));
        }

        private void CrudGenerationTreeWPF_Loaded(object sender, RoutedEventArgs e)
        {
            SelectedItemChanged += CrudGenerationTreeWPF2_SelectedItemChanged;
            // With handledEventsToo the tree still receives clicks that an inner control has
            // already marked handled; every ButtonBase click arrives here and Tree_OnCheck filters
            // for checkboxes.
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(Tree_OnCheck), handledEventsToo: true);
            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(Tree_Expanded));
        }

        private void CrudGenerationTreeWPF2_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Selecting a method node is run as if its checkbox had been clicked in its current
            // state, so the click path also raises TreeNodeSelectionChanged.
            if (e.NewValue is not TreeViewNodeViewModel treeNode) return;

            CheckBox checkBox = new CheckBox();
            checkBox.IsChecked = treeNode.IsChecked;

            if (treeNode.Tag is CrudMethodNodeWPF)
                TreeAfterCheck(checkBox, treeNode);
        }

        public event SelectionChanged TreeNodeSelectionChanged;


        private void Tree_Expanded(object sender, RoutedEventArgs e)
        {
            // Method nodes, and tables whose NeedsFilling is false, are left alone; only a table
            // still needing its methods is filled.
            var item = (e.OriginalSource as TreeViewItem)?.DataContext as TreeViewNodeViewModel;
            if (item == null || !(item.Tag is CrudTableNodeWPF tableNode)) return;

            if (!tableNode.NeedsFilling) return;

            AddItems(item, tableNode);
        }

        /// <summary>
        /// Clears the placeholder child before adding one checkbox node per method node from Fill,
        /// so the placeholder never sits beside real methods. It returns the same item so
        /// Tree_OnCheck can carry on with it.
        /// </summary>
        private TreeViewNodeViewModel AddItems(TreeViewNodeViewModel item, CrudTableNodeWPF tableNode)
        {
            // this node needs some items, go get them
            // clear the dummy node
            item.TreeItems.Clear();

            // fill from the tableNode
            tableNode.Fill().ForEach(node => { AddMethodNode(node, item); });
            // refresh the view
            Items.Refresh();
            UpdateLayout();
            return item;
        }

        private void AddMethodNode(TreeViewNodeViewModel node, TreeViewNodeViewModel item)
        {
            // Fill results that are not CrudMethodNodeWPF are skipped; each method starts unticked
            // and is both the label source and the Tag of its tree entry.
            if (node is not CrudMethodNodeWPF methodNode) return;
            AddCheckboxNodeWithImage(methodNode.Resource, false, methodNode.ImageKey, methodNode, item);
        }

        private void Tree_BeforeExpand(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is TreeViewItem item &&
                item.DataContext is CrudTableNodeWPF tableNode && tableNode.NeedsFilling)
                tableNode.Fill();
        }


        /// <summary>
        /// Maps a raw click back to its tree node by walking up from the checkbox to the nearest
        /// TreeViewItem. An unfilled table is filled first so that its real method nodes, not the
        /// placeholder, receive the new state and reach CrudEndpoints.
        /// </summary>
        private void Tree_OnCheck(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is not CheckBox checkBox) return;

            if (FindTreeViewItemParent(checkBox)?.DataContext is not TreeViewNodeViewModel node) return;

            if (node.Tag is not CrudTableNodeWPF tableNode)
            {
                TreeAfterCheck(checkBox, node);
                return;
            }

            if (tableNode.NeedsFilling)
                node = AddItems(node, tableNode);

            TreeAfterCheck(checkBox, node);
        }

        /// <summary>
        /// Starts at the element's parent, so the element itself is never returned; yields null
        /// when the walk reaches the root without meeting a TreeViewItem.
        /// </summary>
        private TreeViewItem FindTreeViewItemParent(UIElement element)
        {
            do
            {
                element = (UIElement)VisualTreeHelper.GetParent(element);
            } while (element != null && element is not TreeViewItem);

            return element as TreeViewItem;
        }

        private void TreeAfterCheck(CheckBox checkBox, TreeViewNodeViewModel node)
        {
            if (IsUpdating) return;

            if (node.Tag is CrudTableNodeWPF)
                TableNodeChecked(checkBox, node);
            else if (node.Tag is CrudMethodNodeWPF)
            {
                // IsUpdating guards the IsSelected assignment, which raises SelectedItemChanged
                // and would otherwise re-enter TreeAfterCheck with a stand-in checkbox.
                IsUpdating = true;
                MethodNodeChecked(checkBox, node);
                node.IsSelected = true;
                IsUpdating = false;
                // The event is raised after the guard is cleared, only when a subscriber is
                // attached.
                TreeNodeSelectionChanged?.Invoke(node);
            }
        }

        private void MethodNodeChecked(CheckBox checkBox, TreeViewNodeViewModel methodNode)
        {
            // The box must hold a definite state here, since a null IsChecked makes this cast
            // throw.
            bool isChecked = (bool)checkBox.IsChecked;
            Add(methodNode.Tag as CrudMethodNodeWPF, isChecked);

            var parentItem = methodNode.ParentNode;
            // A method node with no parent only updates CrudEndpoints.
            if (parentItem == null) return;

            // The table is ticked only when every child's IsChecked equals the new state and that
            // state is ticked: children true and true with isChecked true give a ticked table,
            // while any mismatch, or all children false, gives an unticked one.
            parentItem.IsChecked = AllChildChecked(parentItem, isChecked) && isChecked;
        }

        private void TableNodeChecked(CheckBox checkBox, TreeViewNodeViewModel tableNode)
        {
            if (checkBox == null) return;
            bool isChecked = checkBox.IsChecked.Value;

            // Greys out the table label when it is unticked; both brush keys must exist as
            // resources, as FindResource throws on a missing key.
            checkBox.Foreground = isChecked
                ? (SolidColorBrush)FindResource("ForegroundText")
                : (SolidColorBrush)FindResource("GrayColor");

            // Every child, including the placeholder of a table that was never filled, takes the
            // table's state; only method children also update CrudEndpoints.
            tableNode.TreeItems.OfType<TreeViewNodeViewModel>().ForEach(mtNode => { Check(mtNode, isChecked); });
        }


        private CheckBox GetCheckBoxFromPanel(StackPanel panel)
        {
            return panel.Children.OfType<CheckBox>().FirstOrDefault();
        }

        private bool AllChildChecked(TreeViewNodeViewModel parentItem, bool isChecked)
        {
            return parentItem.TreeItems.OfType<TreeViewNodeViewModel>()
                .All(item => item.IsChecked == isChecked);
        }

        private void Check(TreeViewNodeViewModel item, bool isChecked)
        {
            // IsUpdating is held across the assignment so any handling it sets off does not re-run
            // TreeAfterCheck for this child.
            IsUpdating = true;
            item.IsChecked = isChecked;
            if (item.Tag is CrudMethodNodeWPF)
                Add(item.Tag as CrudMethodNodeWPF, isChecked);

            IsUpdating = false;
        }

        private void Add(CrudMethodNodeWPF node, bool isChecked)
        {
            // A null node, as from a Tag that is not a method node, is ignored; otherwise the
            // endpoint info and tick state go to ConditionalInsert, which decides what the
            // collection keeps.
            if (node == null) return;

            DbEndpointCrudInfo selectedNode = node.GetEndpointInfo();
            CrudEndpoints.ConditionalInsert(selectedNode, isChecked);
        }

        private void Tree_NodeMouseClick(object sender, MouseButtonEventArgs e)
        {
            // Raises the event only for clicks whose source is a tree entry tagged with a method
            // node; other clicks are ignored.
            if (e.Source is TreeViewItem item &&
                item.DataContext is TreeViewNodeViewModel treeNode &&
                treeNode.Tag is CrudMethodNodeWPF methodNode)
            {
                TreeNodeSelectionChanged?.Invoke(methodNode);
            }
        }


        public void Build(DatabaseInfo dbInfo, TableInfoList tableInfos)
        {
            // Rebuilding drops all existing nodes and ticked endpoints; a table whose node fails to
            // construct is reported and skipped while the rest are still added.
            TreeItems.Clear();
            CrudEndpoints.Clear();
            tableInfos.ForEach(tableInfo =>
            {
                try
                {
                    //Create crud table node and add it
                    var crudTableNode = new CrudTableNodeWPF(tableInfo, dbInfo, this);
                    var tableTreeNode = AddCheckboxNodeWithImage(crudTableNode.HeaderText, false,
                        Localizable.Images.Table, crudTableNode);
                    // lazy-load the actual method nodes to improve the performance. An actual method node will be created when the node is first expanded.
                    var dummyMethodNode = new TreeViewNode
                    {
                        HeaderText = "<Empty>"
                    };
                    // The placeholder gives the table something to expand; AddItems clears it
                    // before the real methods arrive, and its Tag is a plain TreeViewNode, so the
                    // check code never treats it as a method.
                    AddCheckboxNode(dummyMethodNode.HeaderText,false,dummyMethodNode,tableTreeNode);
                }
                catch (Exception ex)
                {
                    InfoBoxWPF.ShowError(ex);
                }
            });
        }
    }
}
