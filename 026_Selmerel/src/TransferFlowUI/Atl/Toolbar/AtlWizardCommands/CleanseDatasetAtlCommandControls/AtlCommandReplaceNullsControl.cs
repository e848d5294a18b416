/*
 * Cleanse toolbar control with preview support that takes the replace-string-with-blanks snippet's
 * command and sets its columns to the selection. When that command is not cleanse data, an
 * AtlNullCommand is returned instead.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.CleanseDatasetAtlCommandControls;

public class AtlCommandReplaceNullsControl : AtlCommandControlCleanse
{
    public AtlCommandReplaceNullsControl()
    {
        Descriptor = Localizable.Commands.AtlReplaceNulls;

        var img = GetImage(Localizable.Images.ReplaceNullValues36x36);
        ToolbarImage = img;
        MenuImage = img;
    }

    protected override bool SupportsPreview => true;

    protected override AtlCommand Command
    {
        get
        {
            var cmd = new AtlReplaceStringWithBlanksSnippet().SnippetCommand;
            var atlCleanseData = cmd as AtlCleanseData;

            if (atlCleanseData == null)
            {
                return new AtlNullCommand();
            }

            atlCleanseData.Columns = AtlSelectedColumns;

            // Returns the original reference: the Columns change was made through the cast
            // variable, which points to the same object.
            return cmd;
        }
    }
}
