/*
 * Collapses every tree subnode under the selected flow node. The popup needs a selected node whose
 * item data is not an annotation, and Perform assumes that node is present.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class FlowCommandCollapseAllTreeNodes : FlowCommandBase
{
	public FlowCommandCollapseAllTreeNodes()
	{
		Descriptor = Localizable.Commands.FlowCommandCollapseAllTreeNodes;
		ToolbarImage = null;
	}

	public override bool PopupEnabled => base.PopupEnabled && SelectedFlowNode != null && !(SelectedFlowNode.Item.ItemData is IFlowItemDataAnnotation);

	protected override void Perform()
    {
        SelectedFlowNode!.CollapseTreeSubnodes();
    }
}
