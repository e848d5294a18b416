/*
 * Toolbar control that takes the command from a new find-and-replace snippet, rewraps its find
 * string as a String constant, and applies the command to the selected columns.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.CleanseDatasetAtlCommandControls;

public class AtlCommandFindAndReplaceControl : AtlCommandControlBase
{
    public AtlCommandFindAndReplaceControl()
    {
            Descriptor = Localizable.Commands.AtlFindReplace;
            var img = GetImage(Localizable.Images.FindAndReplace36x36);
            ToolbarImage = img;
            MenuImage = img;
    }

    protected override AtlCommand Command
    {
        get
        {
            var cmd = new AtlFindReplaceSnippet().SnippetCommand as AtlFindReplace;
            // The interpolation uses the current FindString's text. For example, a find string
            // that renders as abc becomes the constant text @"abc".
            cmd.FindString = new AeConstant($"@\"{cmd.FindString}\"", DataType.String);
            cmd.Columns = AtlSelectedColumns;

            return cmd;
        }
    }
}
