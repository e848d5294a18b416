/*
 * Checkable command that toggles whether the selected action is excluded from pushdown.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class FlowCommandMarkDoNotPushdown : FlowCommandBase
{
    public FlowCommandMarkDoNotPushdown()
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.FlowCommandMarkDoNotPushdown;
        IsCheckable = true;
    }

    public override bool Checked => SelectedAction?.DoNotPushdown ?? false;

    protected override void Perform()
    {
        FlowDocumentItemAction selectedAction = SelectedAction;

        bool doNotPushdown = selectedAction.DoNotPushdown;
        // The inverse of the current flag is passed, so each use flips it; the check mark reads
        // the same flag and shows false with no selection.
        Document.SetPushdownExclusion(selectedAction.Name, !doNotPushdown);
    }
}
