/*
 * Checkable lineage command that toggles whether all transformations are hidden, in Action or
 * Element mode only.
 */
namespace Selmerel.TransferControls;

internal class LineageDiagramCommandHideAllTransformations : LineageCommandBase
{
    public LineageDiagramCommandHideAllTransformations()
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.LineageDiagramCommandHideAllTransformations;
        IsCheckable = true;
    }

    public override bool Checked
    {
        get
        {
            // Checked means transformations are shown, and it is false whenever the command is
            // disabled.
            return Enabled && !LineageDocument.HideAllTransformations;
        }
    }

    public override bool Enabled
    {
        get
        {
            // The property pattern is true only for a non-null document in Action or Element mode.
            return LineageDocument is { Mode: LineageMode.Action or LineageMode.Element };
        }
    }

    protected override void Perform()
    {
        LineageDocument.HideAllTransformations = !LineageDocument.HideAllTransformations;
    }
}
