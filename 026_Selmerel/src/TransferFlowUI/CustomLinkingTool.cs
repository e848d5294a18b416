/*
 * Draws links between node ports and tree-item ports. Activation picks an outgoing or incoming
 * temporary-link template from the start port's name and shortens the panel's auto-scroll delay,
 * which DoStop restores. While scrolling is allowed, mouse moves auto-scroll the diagram.
 * IsValidTo and IsValidLink decide which targets accept a link and reject ports that already carry
 * a mapping link. IsPortInView requires a tree-item target to be visible inside its node's scroll
 * viewer.
 */
using System;
using System.Linq;
using Selmerel.Localization;
using Northwoods.GoXam;
using Northwoods.GoXam.Tool;
using Selmerel.UserInterface.WPF;
using System.Windows;
using Selmerel.WindowsControls;
using System.Windows.Controls;
using Node = Northwoods.GoXam.Node;

namespace Selmerel.TransferFlowUI
{
    class CustomLinkingTool : LinkingTool
    {
        public bool IsOutgoingLink { get; set; } = true;
        /// <summary>
        /// Holds the AutoScrollDelay saved at activation so that DoStop can put it back.
        /// </summary>
        private int PrevAutoScrollDelay { get; set; }
        public override void DoActivate()
        {
            // A missing port gives a null name, which still counts as outgoing; only a port named
            // IncomingPort makes the link incoming.
            IsOutgoingLink = FindLinkablePort()?.Name != "IncomingPort";
            TemporaryLink = CreateTemporaryLink();

            string resourceKey = IsOutgoingLink
                ? "OutgoingTemporaryLinkTemplate"
                : "IncomingTemporaryLinkTemplate";
            // FindResource throws when the key is not found, and a resource of another type
            // becomes null through the as cast.
            var selectedTemplate = this.FindResource(resourceKey) as DataTemplate;

            TemporaryLink.ContentTemplate = selectedTemplate;

            base.DoActivate();

            //...setting up autoscroll values
            if (Diagram?.Panel != null)
            {
                // Making the delay equal to AutoScrollTime makes the wait before auto-scroll
                // starts the same as the interval between scroll steps.
                PrevAutoScrollDelay = Diagram.Panel.AutoScrollDelay;
                Diagram.Panel.AutoScrollDelay = Diagram.Panel.AutoScrollTime;
            }
        }

        public override void DoDeactivate()
        {
            if (Diagram?.Panel != null) Diagram.Panel.FixedBounds = new(double.NaN, double.NaN, double.NaN, double.NaN);

            base.DoDeactivate();
        }

        public override void DoStop()
        {
            base.DoStop();
            Diagram?.Panel?.StopAutoScroll();

            //... resetting autoscroll to its old value
            if (Diagram?.Panel != null)
                Diagram.Panel.AutoScrollDelay = PrevAutoScrollDelay;
        }

        public override void DoMouseMove()
        {
            base.DoMouseMove();
            if (!Diagram.AllowScroll) return;
            Diagram?.Panel?.DoAutoScroll(Diagram.LastMousePointInModel);
        }

        /// <summary>
        /// Rejects a target that already has a link into the port id built from its object path
        /// plus Map. For ObjectPath "Orders.Id" the id is "Orders.IdMap"; a port that is not a
        /// TreeViewItemPort gives just "Map".
        /// </summary>
        public override bool IsValidTo(Node toNode, FrameworkElement toPort)
        {
            var portName = (toPort as TreeViewItemPort)?.ObjectPath ?? string.Empty;
            string portId = portName + "Map";
            if (toNode.LinksInto.Any(link => link.ToPortId == portId)) return false;
            return base.IsValidTo(toNode, toPort);
        }

        /// <summary>
        /// Checks run in order and the first match decides. Self links fail. Links between two
        /// BaseNodeControl ports pass when the diagram control's AllowLink is true, and links
        /// between two data-model node controls pass before any tree-item rule is applied.
        /// </summary>
        public override bool IsValidLink(Node fromNode, FrameworkElement fromPort, Node toNode, FrameworkElement toPort)
        {
            if (fromNode == toNode) return false;

            var diagramConfig = (Diagram?.Model as DiagramDocumentFlowModel)?.DiagramControl?.AllowLink;
            if (diagramConfig is true && fromPort is BaseNodeControl && toPort is BaseNodeControl)
            {
                return true;
            }

            //.....  For dataModelNodes
            if (fromPort is DataModelNodeControl && toPort is DataModelNodeControl) return true;

            //... check for data model dragging
            if (fromPort.DataContext is not TreeItem && toPort.DataContext is TreeItem) return false;
            // Both ends must be tree items or neither, and a tree-item target must also be visible
            // in its node's scroll viewer.
            if (fromPort.DataContext is TreeItem && toPort.DataContext is not TreeItem) return false;
            if (toPort.DataContext is TreeItem && !IsPortInView(toNode, toPort))
            {
                return false;
            }
            // Ports with the same element name never link.
            if (fromPort.Name == toPort.Name) return false;

            var toTreeItem = toPort.DataContext as TreeItem;
            var fromTreeItem = fromPort.DataContext as TreeItem;

            // A target with a MetaElement whose text is the localized new-member label accepts the
            // link at once.
            if (toTreeItem?.MetaElement != null)
            {
                if (toTreeItem?.Text == Localizable.Strings.NewMember) return true;
            }
            // Otherwise MetaElement presence must match on both ends.
            if (toTreeItem?.MetaElement != null)
            {
                if (fromTreeItem?.MetaElement == null) return false;
            }
            if (toTreeItem?.MetaElement == null)
            {
                if (fromTreeItem?.MetaElement != null) return false;
            }
            // A source direction of Incoming or zero, or a target direction of Outgoing or zero,
            // is rejected. A missing tree item gives null, which matches neither pattern.
            if (fromTreeItem?.Direction is PortDirection.Incoming or 0 ||
                toTreeItem?.Direction is PortDirection.Outgoing or 0) return false;

            // Each target tree item accepts at most one link on the port id made of its PathString
            // plus InMap; with no tree item the id is just InMap.
            if (toNode?.FindLinksConnectedWithPort(toTreeItem?.PathString + "InMap")?.Any() == true)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the port's middle-left point with the scroll viewer's bounds, both taken in the
        /// node's coordinates. The point must fall inside those bounds and the port must be
        /// visible; no scroll viewer means not in view.
        /// </summary>
        public static bool IsPortInView(Node node, FrameworkElement port)
        {
            var nodeControl = node.FindFirstVisualChild<BaseNodeControl>();

            // When TreeScrollViewer is null the code falls back to the first ScrollViewer inside
            // the TreeView; a missing nodeControl yields no scroll viewer.
            var scrollViewer = nodeControl?.TreeScrollViewer ??
                               nodeControl?.TreeView?.FindFirstVisualChild<ScrollViewer>();

            if (scrollViewer == null) return false;

            var scrollViewerBounds = node.GetElementBounds(scrollViewer);
            var portPoint = node.GetElementPoint(port, Spot.MiddleLeft);

            return port.IsVisible && scrollViewerBounds.Contains(portPoint);
        }
    }
}
