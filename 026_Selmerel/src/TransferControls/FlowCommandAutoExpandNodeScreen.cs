/*
 * Auto-expand variant enabled under the base rule of one selected flow node, and only while that
 * node's item data is not an annotation.
 */
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class FlowCommandAutoExpandNodeScreen : FlowCommandBase
{
    public FlowCommandAutoExpandNodeScreen()
    {
        Descriptor = Commands.FlowCommandAutoExpandNodeScreen;
        ToolbarImage = IconManager.GetImage(Images.Autosize16);
    }

    public override bool PopupEnabled
    {
        get
        {
            return base.PopupEnabled &&
                   /* Do not enable for Annotation actions */
                   SelectedFlowNode is { Item.ItemData: not IFlowItemDataAnnotation };
        }
    }

    protected override void Perform()
    {
    }
}
