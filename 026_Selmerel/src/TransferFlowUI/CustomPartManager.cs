/*
 * A GoXam part manager that creates SelmerelNode parts and, when built with a DiagramControl,
 * recomputes link routes after every layout. It also holds visual-tree helpers for tree-shaped
 * nodes. These find enclosing TreeViewItems and ports and swap a port hidden in a collapsed branch
 * for the port of its collapsed ancestor. They also build four-point link routes from port
 * positions. Finally, they hide the tree-item ports cut off at the top or bottom edge of a node's
 * scroll viewer, storing them on the BaseNodeControl so the next pass can show them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.DataTransfer;
using Selmerel.UserInterface.WPF;
using Northwoods.GoXam;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI;

/// <summary>
/// Part manager that builds SelmerelNode parts and recomputes link routes and field-port visibility
/// for tree-shaped nodes.
/// </summary>
internal class CustomPartManager : PartManager
{
	/// <summary>
	/// Set only by the DiagramControl constructor; it stays null when the parameterless constructor
	/// is used.
	/// </summary>
	private readonly DiagramControl Control;

	/// <summary>
	/// Subscribes to no layout event, so link routes are only recomputed when RebuildLinks is
	/// called directly.
	/// </summary>
	public CustomPartManager()
	{
	}

	public CustomPartManager(DiagramControl diagramControl)
	{
		Control = diagramControl;
		// From now on, each completed layout of the diagram recomputes the mapped link routes.
		Control.myDiagram.LayoutCompleted += MyDiagram_LayoutCompleted;
	}

	private void MyDiagram_LayoutCompleted(object sender, RoutedEventArgs e)
	{
		RebuildLinks();
	}

	protected override void DoRebuildLinkElements()
	{
		base.DoRebuildLinkElements();
	}

	public void RebuildLinks()
	{
		// Only links whose two ends are bound and whose data is a BaseLinkData with a non-null Map
		// get their points recomputed; all other links keep their current route.
		foreach (Northwoods.GoXam.Link link in base.Diagram.Links)
		{
			Node fromNode = link.FromNode;
			Node toNode = link.ToNode;
			if (!(fromNode == null) && !(toNode == null) && (link.Data as BaseLinkData)?.Map != null)
			{
				link.Route.RecomputePoints();
			}
		}
	}

	/// <summary>
	/// Clamps value into the range from minValue + 50 to maxValue. For example, with min 0 and max
	/// 200, a value of 30 gives 50, 120 stays 120 and 250 gives 200.
	/// </summary>
	private double GetPointInsideBounds(double value, double minValue, double maxValue)
	{
		double num = minValue + 50.0;
		if (value >= num && value <= maxValue)
		{
			return value;
		}
		if (value < num)
		{
			return num;
		}
		return maxValue;
	}

	/// <summary>
	/// Returns the port of the nearest collapsed ancestor item when this port is hidden inside a
	/// collapsed branch. Otherwise it returns the port itself. The result is null if the collapsed
	/// ancestor holds no TreeViewItemPort.
	/// </summary>
	private FrameworkElement GetActualPort(FrameworkElement port)
	{
		var (isActualPort, item) = GetParentPortIfItemCollapsed(port);
		return isActualPort ? item : port;
	}

	/// <summary>
	/// A null node counts as not expanded; otherwise the flag is read from the data of the first
	/// BaseNodeControl found inside the node.
	/// </summary>
	private bool IsNodeExpanded(Node node)
	{
		if (node == null)
		{
			return false;
		}
		return ((BaseNodeData)FindVisualChild<BaseNodeControl>(node).Node.Data).IsNodeExpanded;
	}

	/// <summary>
	/// The search starts at the element's parent, so an element that is itself a TreeViewItem is
	/// not returned. The result is null when no ancestor is a TreeViewItem.
	/// </summary>
	public static System.Windows.Controls.TreeViewItem GetTreeViewItem(FrameworkElement element)
	{
		DependencyObject dependencyObject = VisualTreeHelper.GetParent(element);
		while (!(dependencyObject is System.Windows.Controls.TreeViewItem))
		{
			if (dependencyObject == null)
			{
				return null;
			}
			dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
		}
		return (System.Windows.Controls.TreeViewItem)dependencyObject;
	}

	/// <summary>
	/// Starts above the given item, so the result is the enclosing item one level up, or null at
	/// the tree's root.
	/// </summary>
	public static System.Windows.Controls.TreeViewItem GetParentItem(System.Windows.Controls.TreeViewItem item)
	{
		DependencyObject dependencyObject = VisualTreeHelper.GetParent(item);
		while (!(dependencyObject is System.Windows.Controls.TreeViewItem))
		{
			if (dependencyObject == null)
			{
				return null;
			}
			dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
		}
		return (System.Windows.Controls.TreeViewItem)dependencyObject;
	}

	/// <summary>
	/// Depth-first search in child order; each child is tested before its own subtree. The parent
	/// itself is never tested, and null is returned when nothing matches.
	/// </summary>
	public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
	{
		if (parent == null)
		{
			return null;
		}
		for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
		{
			DependencyObject child = VisualTreeHelper.GetChild(parent, i);
			if (child is T)
			{
				return (T)child;
			}
			T val = FindVisualChild<T>(child);
			if (val != null)
			{
				return val;
			}
		}
		return null;
	}

	/// <summary>
	/// Appends every match in depth-first order, including matches nested inside other matches, to
	/// the caller's list.
	/// </summary>
	public void FindVisualChildren<T>(DependencyObject parent, List<T> listOfControls) where T : DependencyObject
	{
		if (parent == null)
		{
			return;
		}
		for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
		{
			DependencyObject child = VisualTreeHelper.GetChild(parent, i);
			if (child is T)
			{
				listOfControls.Add((T)child);
			}
			FindVisualChildren(child, listOfControls);
		}
	}

	/// <summary>
	/// For a TreeViewItemPort, this climbs the enclosing TreeViewItems, starting above the port's
	/// own item, until one is not expanded. It then returns the first TreeViewItemPort in that
	/// ancestor's subtree. The port's own item is not checked. Non-port elements, and ports whose
	/// ancestors are all expanded, give (false, null).
	/// </summary>
	public (bool isActualPort, TreeViewItemPort item) GetParentPortIfItemCollapsed(FrameworkElement visualPort)
	{
		if (!(visualPort is TreeViewItemPort))
		{
			return (isActualPort: false, item: null);
		}
		var parentItem = GetParentItem(GetTreeViewItem(visualPort));
		while (parentItem != null)
		{
			if (parentItem.IsExpanded)
			{
				parentItem = GetParentItem(parentItem);
				continue;
			}
			TreeViewItemPort child = FindVisualChild<TreeViewItemPort>(parentItem);
			return (isActualPort: true, item: child);
		}
		return (isActualPort: false, item: null);
	}

	/// <summary>
	/// Recomputes both ends of the link from the ports' current positions and replaces its route.
	/// </summary>
	private void UpdatePorts(Northwoods.GoXam.Link link, FrameworkElement fromPort, FrameworkElement toPort, bool isFromPortAbove, bool isToPortAbove, bool isFromNodeCollapsed = false, bool isToNodeCollapsed = false)
	{
		Point newFromPoint = GetNewFromPoint(link, fromPort, isFromPortAbove, isFromNodeCollapsed);
		Point newToPoint = GetNewToPoint(link, toPort, isToPortAbove, isToNodeCollapsed);
		CreateNewLinkRoute(link, newFromPoint, newToPoint);
	}

	/// <summary>
	/// Keeps the source end at its port's current position and moves only the target end; the one
	/// collapsed flag is applied to both ends.
	/// </summary>
	private void UpdateToPort(Northwoods.GoXam.Link link, FrameworkElement fromPort, FrameworkElement toPort, bool isToPortAbove, bool isNodeCollapsed = false)
	{
		Point existingFromPortPoint = GetExistingFromPortPoint(link, fromPort, isNodeCollapsed);
		Point newToPoint = GetNewToPoint(link, toPort, isToPortAbove, isNodeCollapsed);
		CreateNewLinkRoute(link, existingFromPortPoint, newToPoint);
	}

	/// <summary>
	/// Keeps the target end at its port's current position and moves only the source end.
	/// </summary>
	private void UpdateFromPort(Northwoods.GoXam.Link link, FrameworkElement fromPort, FrameworkElement toPort, bool isFromPortAbove, bool isNodeCollapsed = false)
	{
		Point existingToPortPoint = GetExistingToPortPoint(toPort);
		Point newFromPoint = GetNewFromPoint(link, fromPort, isFromPortAbove, isNodeCollapsed);
		CreateNewLinkRoute(link, newFromPoint, existingToPortPoint);
	}

	private Point GetNewToPoint(Northwoods.GoXam.Link link, FrameworkElement toPort, bool isToPortAbove, bool isNodeCollapsed = false)
	{
		Point existingToPortPoint = GetExistingToPortPoint(toPort);
		// The Y offset from the node's top is 21 when the node is collapsed, 28 when the port is
		// above, and the node's height otherwise. With the node at Y 100 and height 300, this
		// gives 121, 128 or 400. X stays at the port's own position.
		double num = (isNodeCollapsed ? 21.0 : (isToPortAbove ? 28 : link.ToNode.ActualHeight));
		return new Point(existingToPortPoint.X, link.ToNode.Location.Y + num);
	}

	private Point GetNewFromPoint(Northwoods.GoXam.Link link, FrameworkElement fromPort, bool isFromPortAbove, bool isNodeCollapsed = false)
	{
		Point existingFromPortPoint = GetExistingFromPortPoint(link, fromPort, isNodeCollapsed);
		double num = (isNodeCollapsed ? 21.0 : (isFromPortAbove ? 28 : link.FromNode.ActualHeight));
		return new Point(existingFromPortPoint.X, link.FromNode.Location.Y + num);
	}

	/// <summary>
	/// Takes the point 9 units down the port's left edge and converts it to model coordinates. If
	/// the port is not in the diagram's visual tree, the view point (0, 9) is converted instead.
	/// </summary>
	private Point GetExistingToPortPoint(FrameworkElement toPort)
	{
		if (!Diagram.IsAncestorOf(toPort))
		{
			return base.Diagram.Panel.TransformViewToModel(new Point(0.0, 9.0));
		}
		Point p = toPort.TransformToAncestor(Diagram).Transform(new Point(0.0, 9.0));
		return base.Diagram.Panel.TransformViewToModel(p);
	}

	private Point GetExistingFromPortPoint(Northwoods.GoXam.Link link, FrameworkElement fromPort, bool isNodeCollapsed)
	{
		if (!Diagram.IsAncestorOf(fromPort))
		{
			return base.Diagram.Panel.TransformViewToModel(new Point(0.0, 9.0));
		}
		Point p = fromPort.TransformToAncestor(Diagram).Transform(new Point(0.0, 9.0));
		// Moves the point to the port's right edge, or to the node's width minus 40 when the node
		// is collapsed. For example, a port at X 10 with width 120 gives X 130.
		double num = (isNodeCollapsed ? link.FromNode.ActualWidth - 40.0 : fromPort.ActualWidth);
		p.X += num;
		return base.Diagram.Panel.TransformViewToModel(p);
	}

	/// <summary>
	/// Builds a four-point route with 10-unit horizontal stubs at each end. From (100,50) to
	/// (300,80), the points are (100,50), (110,50), (290,80) and (300,80).
	/// </summary>
	private void CreateNewLinkRoute(Northwoods.GoXam.Link link, Point fromPoint, Point toPoint)
	{
		Point secondPoint = new Point(fromPoint.X + 10.0, fromPoint.Y);
		Point thirdPoint = new Point(toPoint.X - 10.0, toPoint.Y);
		link.Route.Points = new PointCollection { fromPoint, secondPoint, thirdPoint, toPoint };
	}

	/// <summary>
	/// Uses the port's top-left corner relative to the node. A corner at exactly (0,0) counts as
	/// both in bounds and above.
	/// </summary>
	private (bool isPortInBounds, bool isPortAbove) IsPortVisible(FrameworkElement port, Northwoods.GoXam.Node node)
	{
		Point point = port.TransformToAncestor(node).Transform(new Point(0.0, 0.0));
		if (point.X == 0.0 && point.Y == 0.0)
		{
			return (isPortInBounds: true, isPortAbove: true);
		}
		// With a node 200 high, Y 15 is out of bounds but above, Y 100 is both, and Y 195 is
		// neither.
		bool item = point.Y >= 22.0 && point.Y <= node.ActualHeight - 10.0;
		return (isPortInBounds: item, isPortAbove: point.Y <= node.ActualHeight - 10.0);
	}

	/// <summary>
	/// Treats the third visual child of the item's template root as the expander. Returns null for
	/// a null item or when the root child is missing.
	/// </summary>
	private FrameworkElement GetExpanderForTreeViewItem(System.Windows.Controls.TreeViewItem item)
	{
		if (item == null)
		{
			return null;
		}
		DependencyObject child = VisualTreeHelper.GetChild(item, 0);
		if (child == null)
		{
			return null;
		}
		return (FrameworkElement)VisualTreeHelper.GetChild(child, 2);
	}

	/// <summary>
	/// For items that have children, the expander is shown or hidden together with the port.
	/// </summary>
	private void SetItemPortVisibility(TreeViewItemPort itemPort, bool isVisible)
	{
		itemPort.Visibility = (isVisible ? Visibility.Visible : Visibility.Collapsed);
		System.Windows.Controls.TreeViewItem treeViewItem = GetTreeViewItem(itemPort);
		if (treeViewItem?.HasItems == true)
		{
			FrameworkElement expanderForTreeViewItem = GetExpanderForTreeViewItem(treeViewItem);
			if (expanderForTreeViewItem != null)
			{
				expanderForTreeViewItem.Visibility = (isVisible ? Visibility.Visible : Visibility.Collapsed);
			}
		}
	}

	/// <summary>
	/// Hit-tests all layers at the point, maps each hit visual to its enclosing TreeViewItemPort,
	/// and accepts all of them.
	/// </summary>
	public List<TreeViewItemPort> PickObjectsAtPoint(Point p)
	{
		return (from part in base.Diagram.Panel.FindElementsAt(p, (Visual part) => part.FindVisualParent<TreeViewItemPort>(), (TreeViewItemPort item) => true, SearchLayers.All)
			select part).ToList();
	}

	/// <summary>
	/// Unlike GetTreeViewItem, this tests the element itself before its ancestors.
	/// </summary>
	private T FindVisualParent<T>(DependencyObject element) where T : class
	{
		while (element != null && !(element is T))
		{
			element = VisualTreeHelper.GetParent(element);
		}
		return element as T;
	}

	/// <summary>
	/// A port inside the node is kept only when its top lies less than 53 units below the node's
	/// top; otherwise the result is null. A port outside the node is returned unchanged.
	/// </summary>
	private TreeViewItemPort GetTopItemIfAboveVisibleArea(Node parentNode, TreeViewItemPort topItem)
	{
		if (topItem != null && parentNode.IsAncestorOf(topItem))
		{
			topItem = ((!(topItem.TransformToAncestor(parentNode).Transform(new Point(0.0, 0.0)).Y < 53.0)) ? null : topItem);
		}
		return topItem;
	}

	/// <summary>
	/// The hidden ports are stored on the node control so that MakeHiddenItemsVisible can show them
	/// again on the next pass.
	/// </summary>
	private void HideRequiredItems(TreeViewItemPort topItem, TreeViewItemPort bottomItem, BaseNodeControl nodeControl)
	{
		if (topItem != null)
		{
			SetItemPortVisibility(topItem, isVisible: false);
			nodeControl.HiddenTreeViewItemPortTop = topItem;
		}
		if (bottomItem != null)
		{
			SetItemPortVisibility(bottomItem, isVisible: false);
			nodeControl.HiddenTreeViewItemPortBottom = bottomItem;
		}
	}

	/// <summary>
	/// Returns the first port that belongs to this node and is not fully inside the scroll viewer's
	/// bounds, which means it is partly cut off. Ports of other nodes under the same point are
	/// skipped.
	/// </summary>
	private TreeViewItemPort FindItemPortForCurrentNode(List<TreeViewItemPort> itemPorts, Node parentNode, Rect scrollViewerBounds)
	{
		foreach (TreeViewItemPort itemPort in itemPorts)
		{
			if (parentNode.IsAncestorOf(itemPort))
			{
				Rect elementBounds = parentNode.GetElementBounds((FrameworkElement)(object)itemPort);
				if (!scrollViewerBounds.Contains(elementBounds))
				{
					return itemPort;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Collapsed nodes return (null, null) at once and keep any ports hidden earlier. Otherwise the
	/// ports hidden last time are shown first, so only the current edge items end up hidden. Then
	/// the ports crossing the scroll viewer's bottom and top edges are found and hidden.
	/// </summary>
	public (TreeViewItemPort TopItem, TreeViewItemPort BottomItem) AdjustItemPortVisibilityBasedOnNodeHeight(BaseNodeControl nodeControl)
	{
		if (!nodeControl.IsExpanded)
		{
			return (TopItem: null, BottomItem: null);
		}
		MakeHiddenItemsVisible(nodeControl);
		Node node = nodeControl.Node;
		ScrollViewer scrollViewer = node.FindFirstVisualChild<ScrollViewer>();
		Rect elementBounds = node.GetElementBounds((FrameworkElement)(object)scrollViewer);
		TreeViewItemPort bottomItem = GetBottomItem(node, elementBounds);
		TreeViewItemPort topItem = GetTopItem(node, elementBounds);
		HideRequiredItems(topItem, bottomItem, nodeControl);
		return (TopItem: topItem, BottomItem: bottomItem);
	}

	private TreeViewItemPort GetBottomItem(Node parentNode, Rect scrollViewerBounds)
	{
		// The hit-test point sits 50 units right of the node's left edge, on the scroll viewer's
		// bottom edge.
		List<TreeViewItemPort> itemPorts = PickObjectsAtPoint(new Point(parentNode.Bounds.Left + 50.0, scrollViewerBounds.Bottom));
		return FindItemPortForCurrentNode(itemPorts, parentNode, scrollViewerBounds);
	}

	private TreeViewItemPort GetTopItem(Node parentNode, Rect scrollViewerBounds)
	{
		List<TreeViewItemPort> itemPorts = PickObjectsAtPoint(new Point(parentNode.Bounds.Left + 50.0, scrollViewerBounds.Top));
		TreeViewItemPort topItem = FindItemPortForCurrentNode(itemPorts, parentNode, scrollViewerBounds);
		return GetTopItemIfAboveVisibleArea(parentNode, topItem);
	}

	/// <summary>
	/// The stored references are cleared after the ports are shown, so the same ports are not
	/// restored twice.
	/// </summary>
	private void MakeHiddenItemsVisible(BaseNodeControl nodeControl)
	{
		if (nodeControl.HiddenTreeViewItemPortBottom != null)
		{
			SetItemPortVisibility(nodeControl.HiddenTreeViewItemPortBottom, isVisible: true);
			nodeControl.HiddenTreeViewItemPortBottom = null;
		}
		if (nodeControl.HiddenTreeViewItemPortTop != null)
		{
			SetItemPortVisibility(nodeControl.HiddenTreeViewItemPortTop, isVisible: true);
			nodeControl.HiddenTreeViewItemPortTop = null;
		}
	}

	/// <summary>
	/// The height is the span between the items plus 71. For example, items at 40 and 240 give 271,
	/// which is used for both the data's InitHeight and the selection border.
	/// </summary>
	private void SetNewHeight(double lastItemYLoc, double firstItemYLoc, BaseNodeControl nodeControl)
	{
		nodeControl.Data.InitHeight = lastItemYLoc - firstItemYLoc + 71.0;
		nodeControl.SelectionBorderControl.Height = nodeControl.Data.InitHeight;
	}

	/// <summary>
	/// The PartBinding serves as both content and DataContext, so the template binds to it. The
	/// category is assigned only when it is non-empty and differs from the node's current one.
	/// </summary>
	protected override Node MakeNodeForData(object nodedata, Northwoods.GoXam.Model.IDiagramModel model, bool isgroup, bool islinklabel, string category, DataTemplate templ)
	{
		Node node = new SelmerelNode();
		node.Content = new PartBinding(node, nodedata);
		node.DataContext = node.Content;
		node.ContentTemplate = templ;
		node.IsLinkLabel = islinklabel;
		if (category != null && category != "" && node.Category != category)
		{
			node.Category = category;
		}
		return node;
	}
}
