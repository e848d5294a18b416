/*
 * Deletes the selection in the edit base's Document. It is enabled only when the base allows it
 * and the document reports CanDelete.
 */
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard StandardCommandEditDeleteSelected command.
/// </summary>
public class StandardCommandEditDeleteSelected : CommandEditCutPasteBase
{
    public StandardCommandEditDeleteSelected()
    {
        Name = "Delete";
        Descriptor = Localizable.Commands.CommandEditDeleteSelected;
        MenuImage = ToolbarImage = GetImage(Localizable.Images.DeleteIcon);
    }

    public override bool Enabled => base.Enabled && Document.CanDelete;

    protected override void Perform()
    {
        Document.Delete();
    }
}
