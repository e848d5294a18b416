/*
 * Toolbar and menu command that asks a flow wizard for a preview of its input data. It passes
 * DataPreviewType.Input to the base command through the PreviewType override.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards;

public class WizardControlPreviewInputCommand : WizardControlPreviewBaseCommand
{
    public WizardControlPreviewInputCommand() : base()
    {
        Name = "WizardControlPreviewInputCommand";
        Descriptor = Localizable.Commands.FlowCommandPreviewInput;
        var icon = IconManager.GetImage(Localizable.Images.PreviewDataField16);
        MenuImage = icon;
        ToolbarImage = icon;
    }

    protected override DataPreviewType PreviewType => DataPreviewType.Input;

    public override bool Enabled => IsPreviewInputEnabled();

    /// <summary>
    /// Outside a WizardControlFlowBaseWPF the command stays enabled. Inside one, the item data must
    /// report inbound metadata. If the item data implements ICanDisallowInboundPreview, it must
    /// also allow inbound preview; data without that interface counts as allowed.
    /// </summary>
    private bool IsPreviewInputEnabled()
    {
        if (Wizard is not WizardControlFlowBaseWPF wizard)
        {
            return true;
        }

        var allowInbound = wizard.ItemData is not ICanDisallowInboundPreview allowPreviewInbound ||
                           allowPreviewInbound.CanPreviewInbound;

        return wizard.ItemData.HasInboundMeta() && allowInbound;
    }
}
