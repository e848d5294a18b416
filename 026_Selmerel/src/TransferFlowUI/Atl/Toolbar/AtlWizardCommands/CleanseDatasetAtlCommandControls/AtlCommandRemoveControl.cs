/*
 * Toolbar control that takes the command from a new remove-whitespace snippet and points it at the
 * selected columns.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.CleanseDatasetAtlCommandControls;

public class AtlCommandRemoveControl : AtlCommandControlBase
{
    public AtlCommandRemoveControl()
    {
            Descriptor = Localizable.Commands.AtlRemove;
            
            var img = GetImage(Localizable.Images.Remove36x36);
            ToolbarImage = img;
            MenuImage = img;
    }

    protected override AtlCommand Command
    {
        get
        {
            var cmd = new AtlRemoveWhiteSpacesSnippet().SnippetCommand as AtlCleanseData;

            // The as cast gives null for any other command type, so an AtlNullCommand is returned
            // instead of failing on the Columns assignment.
            if (cmd == null)
            {
                return new AtlNullCommand();
            }

            cmd.Columns = AtlSelectedColumns;

            return cmd;
        }
    }
}
