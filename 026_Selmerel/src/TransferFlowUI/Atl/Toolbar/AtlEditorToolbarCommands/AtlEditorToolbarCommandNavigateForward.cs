/*
 * Adds a toolbar command that steps the editor's navigation forward. It is enabled only when an
 * editor exists, navigation is on and the editor can navigate forward.
 */
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlEditorToolbarCommands;
public class AtlEditorToolbarCommandNavigateForward : AtlEditorToolbarCommandBase
{
    public AtlEditorToolbarCommandNavigateForward()
    {
        Name = "NavigateForward";
        Descriptor = Localizable.Commands.DataprepEditorCommandNavigateForward;
        var image = GetImage(Localizable.Images.DataPrepEditorToolbarIconNavigateForward);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled => Editor != null && Editor.IsNavigationOn && Editor.CanNavigateForward();

    /// <summary>
    /// Perform checks the editor and navigation mode again but does not check CanNavigateForward.
    /// </summary>
    protected override void Perform()
    {
        if (Editor == null)
        {
            return;
        }

        if (Editor.IsNavigationOn)
        {
            Editor.NavigateForward();
        }
    }
}
