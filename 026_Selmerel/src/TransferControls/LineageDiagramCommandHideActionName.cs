/*
 * Checkable lineage command that toggles whether action names are hidden; it is available only in
 * Action or Element mode.
 */
namespace Selmerel.TransferControls;

internal class LineageDiagramCommandHideActionName : LineageCommandBase
{
    public LineageDiagramCommandHideActionName()
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.LineageDiagramCommandHideUnHideActionName;
        IsCheckable = true;
    }

    public override bool Checked
    {
        get
        {
            // Checked means names are shown: the value is the inverse of HideActionName, and it is
            // false whenever the command is disabled.
            return Enabled && !LineageDocument.HideActionName;
        }
    }

    public override bool Enabled
    {
        get
        {
            return LineageDocument != null &&
                (LineageDocument.Mode == LineageMode.Action || LineageDocument.Mode == LineageMode.Element);
        }
    }

    protected override void Perform()
    {
        LineageDocument.HideActionName = !LineageDocument.HideActionName;
    }
}
