/*
 * Pastes into the edit base's Document. It is enabled only when the base allows it and the
 * document reports CanPaste.
 */
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard StandardCommandEditPaste command.
/// </summary>
public class StandardCommandEditPaste : CommandEditCutPasteBase
{
    public StandardCommandEditPaste()
    {
        Name = "Paste";
        Descriptor = Localizable.Commands.CommandEditPaste;
        MenuImage = ToolbarImage = GetImage(Localizable.Images.Paste16);
    }

    public override bool Enabled => base.Enabled && Document.CanPaste;

    protected override void Perform()
    {
        Document.Paste();
    }
}
