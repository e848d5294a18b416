/*
 * Checkable lineage command that toggles whether paths are hidden; it is available only in Action
 * or Element mode.
 */
namespace Selmerel.TransferControls;

internal class LineageDiagramCommandHidePaths : LineageCommandBase
{
    public LineageDiagramCommandHidePaths()
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.LineageDiagramCommandHideUnHidePaths;
        IsCheckable = true;
    }

    public override bool Checked
    {
        get
        {
            // Checked means paths are shown, and it is false whenever the command is disabled.
            return Enabled && !LineageDocument.HidePaths;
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
        // The inherited Check flag flips on each run along with HidePaths.
        Check = !Check;
        LineageDocument.HidePaths = !LineageDocument.HidePaths;
    }
}
