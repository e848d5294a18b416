/*
 * Toolbar and menu command that asks a flow wizard for a preview of its output data, passing
 * DataPreviewType.Output to the base command.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards;

public class WizardControlPreviewOutputCommand : WizardControlPreviewBaseCommand
{
    public WizardControlPreviewOutputCommand() : base()
    {
        Name = "WizardControlPreviewOutputCommand";
        Descriptor = Localizable.Commands.FlowCommandPreview;
        var icon = IconManager.GetImage(Localizable.Images.PreviewData16);
        MenuImage = icon;
        ToolbarImage = icon;
    }

    protected override DataPreviewType PreviewType => DataPreviewType.Output;

    public override bool Enabled => IsPreviewOutputEnabled();

    /// <summary>
    /// Enabled for any wizard that is not a WizardControlFlowBaseWPF; for a flow wizard, only when
    /// its item data reports outbound metadata.
    /// </summary>
    private bool IsPreviewOutputEnabled()
    {
        return Wizard is not WizardControlFlowBaseWPF wizard ||
                                       wizard.ItemData.HasOutboundMeta();
    }
}
