/*
 * Adds a toolbar command that asks the editor to format its text. It is enabled whenever an editor
 * exists and is enabled.
 */
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlEditorToolbarCommands;
public class AtlEditorToolbarCommandPrettyPrint : AtlEditorToolbarCommandBase
{
    public AtlEditorToolbarCommandPrettyPrint()
    {
        Name = "FindReplace";
        Descriptor = Localizable.Commands.DataprepEditorCommandPrettyPrint;
        var image = GetImage(Localizable.Images.DataPrepEditorToolbarIconPrettyPrint);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled=>Editor != null && Editor.IsEnabled;

    protected override void Perform()
    {
        Editor?.FormatText();
    }
}
