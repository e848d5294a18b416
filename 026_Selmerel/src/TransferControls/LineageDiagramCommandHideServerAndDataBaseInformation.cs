/*
 * Checkable lineage command that toggles whether server and database information is hidden; it is
 * available only in Action or Element mode.
 */
namespace Selmerel.TransferControls;

internal class LineageDiagramCommandHideServerAndDataBaseInformation : LineageCommandBase
{
    public LineageDiagramCommandHideServerAndDataBaseInformation()
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.LineageDiagramCommandHideUnHideServerAndDataBaseInformation;
        IsCheckable = true;
    }

    public override bool Checked
    {
        get
        {
            // Checked means the information is shown: the value is the inverse of
            // HideServerAndDBInfo, and it is false whenever the command is disabled.
            return Enabled && !LineageDocument.HideServerAndDBInfo;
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
        LineageDocument.HideServerAndDBInfo = !LineageDocument.HideServerAndDBInfo;
    }
}
