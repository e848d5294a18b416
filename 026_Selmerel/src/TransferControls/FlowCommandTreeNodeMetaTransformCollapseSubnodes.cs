/*
 * A command in the meta-transform tree-node family that only supplies its own descriptor and keeps
 * the base command's enabled state.
 */
using Selmerel.Localization;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls;

internal class FlowCommandTreeNodeMetaTransformCollapseSubnodes : FlowCommandTreeNodeMetaTransform
{
    public FlowCommandTreeNodeMetaTransformCollapseSubnodes(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        // Replaces the descriptor set by the base constructor, so this command shows its own text.
        Descriptor = Localizable.Commands.FlowCommandTreeNodeMetaTransformCollapseSubNodes;

        FlowTreeNode = flowTreeNode;
    }

    public override bool Enabled => base.Enabled;

    protected override void Perform()
    {
    }
}
