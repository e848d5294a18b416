/*
 * Adds a toolbar command, also bound to Shift+Delete, that removes the editor's current command.
 * It is enabled only when navigation is on, the editor holds at least one command and the current
 * command has non-empty text.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlEditorToolbarCommands;
public class AtlEditorToolbarCommandRemoveCurrentCommand : AtlEditorToolbarCommandBase
{
    public AtlEditorToolbarCommandRemoveCurrentCommand()
    {
        Name = "RemoveCurrentCommand";
        Descriptor = Localizable.Commands.DataprepEditorCommandRemoveCurrentCommand;
        var image = IconManager.ResizeImage(GetImage(Localizable.Images.Remove), 20, 20);
        ToolbarImage = MenuImage = image;
        ShortcutKeys.Add(AKeys.Shift | AKeys.Delete);
    }

    public override bool Enabled => ShouldBeEnabled();

    /// <summary>
    /// The local functions read Editor directly and rely on the Editor != null test running first
    /// in the &amp;&amp; chain. A null controller makes both return false.
    /// </summary>
    bool ShouldBeEnabled()
    {
        bool DoesEditorContainCommands()
        {
            return Editor.CommandEditorController?.UICommandList.Count > 0;
        }

        bool IsAnyCommandSelected()
        {
            return !string.IsNullOrEmpty(Editor.CommandEditorController?.Current?.CommandText);
        }

        return Editor != null && IsNavigationOn() && DoesEditorContainCommands() && IsAnyCommandSelected();
    }

    protected override void Perform()
    {
        Editor?.RemoveCurrentCommand();
    }

    private bool IsNavigationOn() => Editor != null && Editor.IsNavigationOn;
}
