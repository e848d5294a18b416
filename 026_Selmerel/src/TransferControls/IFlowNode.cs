/*
 * Contract for a diagram node tied to a flow action: it holds child nodes, the action template,
 * container bounds and a sort flag, and offers ports, tree lookup by path, sizing, refresh, rename
 * and subnode collapse.
 */
using System.Collections.Generic;
using System.Windows;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public interface IFlowNode : IActionNode, IDiagramNode, IHaveLinks, IDiagramObject
    {
        bool IsExpanded { get; }

        IList<IFlowNode> Nodes { get; set; }

        IFlowActionTemplate TaskTemplate { get; set; }

        Rect ContainerBounds { get; set; }

        bool IsSorted { get; set; }

        /// <summary>
        /// Outgoing ports are chosen by link type, while there is a single incoming port.
        /// </summary>
        IDiagramPort GetOutGoingPort(FlowDocumentLinkType type);

        IDiagramPort GetIncomingPort();

        void SizeToFit();

        IDiagramTreeNodeWithPorts GetTreeNode(string path, bool isSource);

        void Refresh();

        void Rename(IDiagramView view);

        void CollapseTreeSubnodes();
    }
}
