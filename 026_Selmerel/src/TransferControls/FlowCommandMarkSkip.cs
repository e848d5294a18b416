/*
 * Action-role command for the Skip role, offered only when the selected action's template type is
 * Skip and the action allows Skip as its source role.
 */
using Selmerel.Localization;
using Selmerel.Transfer;

using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class FlowCommandMarkSkip : FlowCommandActionRole
{
    public FlowCommandMarkSkip()
    {
        Descriptor = Localizable.Commands.FlowCommandMarkSkip;
    }

    public override FlowActionRole Role => FlowActionRole.Skip;

    public override bool PopupEnabled => SelectedAction?.ItemData.TemplateType == FlowActionTemplateType.Skip
	    && SelectedAction.AllowsSourceActionRole(FlowActionRole.Skip);
}
