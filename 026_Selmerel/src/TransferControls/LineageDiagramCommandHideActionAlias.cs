/*
 * Checkable lineage command that toggles whether action aliases are hidden; it is available only
 * in Action or Element mode.
 */
namespace Selmerel.TransferControls;

internal class LineageDiagramCommandHideActionAlias : LineageCommandBase
{
    public LineageDiagramCommandHideActionAlias()
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.LineageDiagramCommandHideUnHideActionAlias;
        IsCheckable = true;
    }

    public override bool Checked
    {
        get
        {
            // Checked means the alias is shown: the value is the inverse of HideActionAlias, and
            // it is false whenever the command is disabled.
            return Enabled && !LineageDocument.HideActionAlias;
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
        LineageDocument.HideActionAlias = !LineageDocument.HideActionAlias;
    }
}
