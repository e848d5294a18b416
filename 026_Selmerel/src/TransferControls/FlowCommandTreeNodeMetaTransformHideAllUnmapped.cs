/*
 * A flow command with its own descriptor and no toolbar image. It is offered in the popup only
 * when a flow node is selected.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls;

internal class FlowCommandTreeNodeMetaTransformHideAllUnmapped
    : FlowCommandBase
{
    public FlowCommandTreeNodeMetaTransformHideAllUnmapped()
    {
        Descriptor = Localizable.Commands.FlowCommandTreeNodeMetaTransformHideAllUnmapped;
        ToolbarImage = null;
    }

    public override bool PopupEnabled => base.PopupEnabled && SelectedFlowNode != null;

    protected override void Perform()
    {
    }
}
