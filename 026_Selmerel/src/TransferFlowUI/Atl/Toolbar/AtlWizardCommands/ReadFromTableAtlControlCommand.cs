/*
 * Toolbar control that reads from a table connection. On each read of Command, it returns the
 * command of a new read-from-table snippet unchanged.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class ReadFromTableAtlControlCommand : AtlCommandControlBase
{
    public ReadFromTableAtlControlCommand()
    {
        Descriptor = Localizable.Commands.AtlToolbarReadTable;
            var img = GetImage(Localizable.Images.TableConnection36x36);
            ToolbarImage = img;
            MenuImage = img;
    }

    protected override AtlCommand Command => new AtlReadFromTableSnippet().SnippetCommand;
}
