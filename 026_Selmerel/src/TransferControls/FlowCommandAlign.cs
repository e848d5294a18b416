/*
 * Align command that is enabled only when the base command is enabled and more than one flow node
 * is selected.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls;

public class FlowCommandAlign : FlowCommandBase
{
    public FlowCommandAlign()
    {
        Descriptor = Localizable.Commands.FlowCommandAlign;
    }

    public override bool Enabled
    {
        get { return base.Enabled && PopupEnabled; }
    }

    public override bool PopupEnabled
    {
        get { return SelectedNodes.Length > 1; }
    }

    protected override void Perform()
    {
    }
}
