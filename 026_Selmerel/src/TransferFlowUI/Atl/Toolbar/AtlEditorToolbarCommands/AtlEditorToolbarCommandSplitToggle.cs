/*
 * Adds a toolbar command that carries the split horizontal/vertical descriptor and icon. It is
 * enabled when an editor exists and is enabled.
 */
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlEditorToolbarCommands;
public class AtlEditorToolbarCommandSplitToggle : AtlEditorToolbarCommandBase
{
    public AtlEditorToolbarCommandSplitToggle()
    {
        Name = "SplitToggle";
        Descriptor = Localizable.Commands.DataprepEditorCommandSplitHorizontalVertical;
        var image = GetImage(Localizable.Images.DataPrepEditorIconSplitHorizontal);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled => Editor != null && Editor.IsEnabled;

    protected override void Perform()
    {
    }
}
