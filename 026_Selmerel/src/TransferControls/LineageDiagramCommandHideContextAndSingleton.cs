/*
 * Checkable lineage command that toggles whether context and singleton items are hidden; it is
 * available only in Action or Element mode.
 */
namespace Selmerel.TransferControls;

internal class LineageDiagramCommandHideContextAndSingleton : LineageCommandBase
{
    public LineageDiagramCommandHideContextAndSingleton()
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.LineageDiagramCommandHideContextAndSingleton;
        IsCheckable = true;
    }

    public override bool Checked
    {
        get
        {
            // Checked means these items are shown: the value is the inverse of
            // HideContextAndSingleton, and it is false whenever the command is disabled.
            return Enabled && !LineageDocument.HideContextAndSingleton;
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
        LineageDocument.HideContextAndSingleton = !LineageDocument.HideContextAndSingleton;
    }
}
