/*
 * Tree view hosted inside a diagram node that ties its items to the GoXam diagram. It finds its
 * diagram by walking up the visual tree to the enclosing Node, and finds the DiagramControl by
 * walking further up from that diagram. Focusing a tree item records its TreeViewItemPort as the
 * selected port, and clicking an outgoing linking port starts the diagram's linking tool from that
 * port. Scrolling rebuilds the diagram's links. The class also raises a custom HeightChange event
 * and resolves object paths and item data for the diagram interfaces.
 */
using Selmerel.Transfer;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using Northwoods.GoXam;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TreeView = System.Windows.Controls.TreeView;
using Diagram = Northwoods.GoXam.Diagram;
using Node = Northwoods.GoXam.Node;

namespace Selmerel.TransferFlowUI
{
    public class TreeViewControl : TreeView, IFlowTree, IDiagramTree
    {
        public delegate void HeightChanged(object sender, EventArgs e);
        /// <summary>
        /// Raised only through OnHeightChanged.
        /// </summary>
        public event HeightChanged HeightChange;

        public IDiagramViewComponent DiagramViewComponent { get; set; }
        public TreeViewControl()
        {

        }

        void TreeViewControl_HeightChange(object sender, EventArgs e)
        {

        }
        //........Method to fire the custom height change event.......
        public void OnHeightChanged(object sender, EventArgs e)
        {
            if (HeightChange != null)
            {
                HeightChange(sender, e);
            }
        }

        /// <summary>
        /// The default in the metadata is 0.0, which is a valid double for this
        /// registration.
        /// </summary>
        public static readonly DependencyProperty NodeHeightProperty = DependencyProperty.Register(
       nameof(NodeHeight), typeof(double), typeof(TreeViewControl), new PropertyMetadata(0.0));

        /// <summary>
        /// CLR wrapper over NodeHeightProperty, so bindings and styles go through the dependency
        /// property.
        /// </summary>
        public double NodeHeight
        {
            get { return (double)GetValue(NodeHeightProperty); }
            set { SetValue(NodeHeightProperty, value); }
        }

        /// <summary>
        /// Each scroll change asks the part manager to rebuild links. This needs the tree to sit
        /// inside a Node whose diagram's PartManager is a CustomPartManager.
        /// </summary>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var goXamDiagram = GetDiagramTemp();
            ((CustomPartManager)goXamDiagram.PartManager).RebuildLinks();
        }

        /// <summary>
        /// Returns the Diagram of the nearest Node above this control in the visual tree, or null
        /// when the walk reaches the root without finding one.
        /// </summary>
        Northwoods.GoXam.Diagram GetDiagramTemp()
        {
            DependencyObject parent = VisualTreeHelper.GetParent(this);
            while (parent != null)
            {
                if (parent is Node)
                    break;
                parent = VisualTreeHelper.GetParent(parent);
            }

            if (parent != null)
                return (parent as Node).Diagram;
            else
                return null;
        }

        //.........for Selecting TreeviewItem's Port when its focused.............

        void TreeViewItem_GotFocus(object sender, RoutedEventArgs e)
        {
            // FindVisualChild looks for the TreeViewItemPort inside the focused item, and the
            // lines below expect one to exist.
            var treeViewItem = sender as System.Windows.Controls.TreeViewItem;
            var treeViewItemPort = CustomPartManager.FindVisualChild<TreeViewItemPort>(treeViewItem);
            treeViewItemPort.IsTreeViewItemFocused = true;
            AddItemToDiagramSelectedParts(treeViewItemPort);
            // GotFocus bubbles, so marking it handled keeps enclosing TreeViewItems from handling
            // the same focus change for their own ports.
            e.Handled = true;
        }

        /// <summary>
        /// Starts from the visual parent of the diagram returned by GetDiagramTemp and climbs until
        /// it reaches a DiagramControl, so a DiagramControl must exist above that diagram.
        /// </summary>
        private DiagramControl GetDiagramControl()
        {
            DependencyObject parent = VisualTreeHelper.GetParent(GetDiagramTemp());
            while (parent is not DiagramControl)
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return (DiagramControl)parent;
        }

        /// <summary>
        /// Records the port as the control's selected port, adds it to Selection and scrolls it
        /// into view. Both TreeViewItem_GotFocus and FocusNode come through here.
        /// </summary>
        private void AddItemToDiagramSelectedParts(TreeViewItemPort treeViewItemPort)
        {
            var treeTest = GetDiagramControl();
            if (treeTest == null) return;
            treeTest.SelectedTreeViewItemPort = treeViewItemPort;
            treeTest.Selection.Add(treeViewItemPort);
            treeViewItemPort.BringIntoView();
        }

        void TreeViewItem_LostFocus(object sender, RoutedEventArgs e)
        {
            var treeViewItem = sender as System.Windows.Controls.TreeViewItem;
            var treeViewItemPort = CustomPartManager.FindVisualChild<TreeViewItemPort>(treeViewItem);
            // Clears the focus flag, then clears the DiagramControl's selected-port reference.
            treeViewItemPort.IsTreeViewItemFocused = false;
            RemoveItemFromSelectedParts(treeViewItemPort);
            e.Handled = true;
        }

        private void RemoveItemFromSelectedParts(TreeViewItemPort treeViewItemPort)
        {
            var diagram = GetDiagramControl();
            diagram.SelectedTreeViewItemPort = null;
        }


        /// <summary>
        /// Ports whose TreeItem direction is Incoming or zero cannot start a link; a port without a
        /// TreeItem context is allowed. The port then becomes the linking tool's start element, and
        /// that tool is made current and activated directly, so StartElement is already set when
        /// DoActivate runs.
        /// </summary>
        void TreeViewItem_OutgoingLinkingPortClicked(object sender, EventArgs e)
        {
            var treeViewItemPort = sender as TreeViewItemPort;
            if (treeViewItemPort.DataContext is TreeItem treeItem)
            {
                if (treeItem.Direction is PortDirection.Incoming or 0)
                    return;
            }

            treeViewItemPort.IsLinkPortFocused = true;
            var diagram = GetDiagramTemp();
            diagram.LinkingTool.StartElement = treeViewItemPort;
            diagram.CurrentTool = diagram.LinkingTool;
            diagram.CurrentTool.DoActivate();
        }

        void TreeViewItem_IncomingLinkingPortClicked(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Only TreeViewItemPort nodes are focused; any other node type is ignored.
        /// </summary>
        public void FocusNode(IDiagramTreeNode treeNode)
        {
            if (treeNode is not TreeViewItemPort treeViewItemPort)
                return;
            AddItemToDiagramSelectedParts(treeViewItemPort);
        }
        public IDiagramTreeNode GetNextNode(IDiagramTreeNode selectedTreeNode, bool searchElements = true)
        {
            throw new NotImplementedException();
        }

        public IDiagramTreeNode GetPreviousNode(IDiagramTreeNode selectedTreeNode, bool searchElements = true)
        {
            throw new NotImplementedException();
        }

        public void ScrollDown()
        {
            return;
        }

        public void ScrollUp()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A TreeViewItemPort yields its own TreeItem PathString. Any other node must be a
        /// FrameworkElement inside a TreeViewItemPort, and that ancestor's path is used instead.
        /// Both branches cast the port's DataContext to TreeItem.
        /// </summary>
        public string GetObjectPath(IDiagramTreeNode treeNode)
        {
            if (treeNode is TreeViewItemPort treeViewItemPort)
            {
                return ((TreeItem)treeViewItemPort.DataContext).PathString;
            }

            var parent = VisualTreeHelper.GetParent((FrameworkElement)treeNode);
            while (parent != null)
            {
                if (parent is TreeViewItemPort)
                    break;
                parent = VisualTreeHelper.GetParent(parent);
            }

            var treeViewItemPortParent = (TreeViewItemPort)parent;
            return ((TreeItem)treeViewItemPortParent.DataContext).PathString;
        }

        /// <summary>
        /// Only deselects the port's TreeItem. A node that is not a TreeViewItemPort, or a port
        /// without a TreeItem context, is left as it is.
        /// </summary>
        public void UnfocusNode(IDiagramTreeNode treeNode)
        {
            if (treeNode is TreeViewItemPort treeViewItemPort)
            {
                var selectedPortTreeItem = treeViewItemPort?.DataContext as TreeItem;
                if (selectedPortTreeItem != null)
                    selectedPortTreeItem.IsSelected = false;
            }
        }
        /// <summary>
        /// Recomputed on every read by walking the visual tree.
        /// </summary>
        public IFlowItemData ItemData => GetItemData();

        /// <summary>
        /// Climbs to the nearest BaseNodeControl and returns its Data.Item.ItemData, or null when
        /// this tree is not inside one.
        /// </summary>
        private IFlowItemData GetItemData()
        {
            DependencyObject parent = VisualTreeHelper.GetParent(this);

            while (parent != null)
            {
                if (parent is BaseNodeControl)
                    break;
                parent = VisualTreeHelper.GetParent(parent);
            }

            var nodeControl = (BaseNodeControl)parent;
            if (nodeControl == null) return null;
            return nodeControl.Data.Item.ItemData;
        }
    }
}
