/*
 * Add-action command for object nodes of the tree, offered only when the item has outbound
 * metadata, the node has child elements and its port direction is not incoming.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls;

internal class FlowCommandAddActionObjectNode : FlowCommandAddActionBase
{
    public FlowCommandAddActionObjectNode(IFlowTreeNode flowTreeNode, string actionTemplate)
        : base(flowTreeNode, actionTemplate)
    {
    }

    public override bool PopupEnabled
    {
        get
        {
            if (ItemData.GetOutboundMeta() == null)
            {
                return false;
            }

            if (FlowTreeNode.Meta.Elements.Count > 0 && FlowTreeNode.PortDirection != PortDirection.Incoming)
            {
                return true;
            }

            return false;
        }
    }
}
