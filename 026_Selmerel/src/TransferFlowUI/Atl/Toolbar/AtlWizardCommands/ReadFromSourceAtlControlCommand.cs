/*
 * Toolbar control for reading a project source. Its Command is the command of a freshly created
 * read-from-shared-action snippet, returned unchanged, with no column selection or null handling.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class ReadFromSourceAtlControlCommand : AtlCommandControlBase
{
    public ReadFromSourceAtlControlCommand()
    {
        Descriptor = Localizable.Commands.AtlProjectSource;
            var img = GetImage(Localizable.Images.ReadSource36x36);
            ToolbarImage = img;
            MenuImage = img;
    }

    protected override AtlCommand Command => new AtlReadFromSharedActionSnippet().SnippetCommand;
}
