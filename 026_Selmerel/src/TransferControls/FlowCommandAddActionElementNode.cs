/*
 * Add-action command for element nodes of the tree, offered only when the item has outbound
 * metadata and the tree node is not a header but has a right port.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls;

internal class FlowCommandAddActionElementNode : FlowCommandAddActionBase
{
    public FlowCommandAddActionElementNode(IFlowTreeNode flowTreeNode, string actionTemplate)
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

            if (!FlowTreeNode.IsHeader)
            {
                return (FlowTreeNode as IDiagramTreeNodeWithPorts)?.RightPort != null;
            }

            return false;
        }
    }
}
