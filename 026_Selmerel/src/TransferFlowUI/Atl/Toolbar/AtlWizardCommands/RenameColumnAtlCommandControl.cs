/*
 * Toolbar control with default-column support that takes the rename-column snippet's command and
 * binds it to the first node. When the snippet yields another command type, it returns an
 * AtlNullCommand instead.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using System.Linq;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class RenameColumnAtlCommandControl : AtlCommandControlBase
{
    public RenameColumnAtlCommandControl()
    {
        Descriptor = Localizable.Commands.AtlRenameColumn;
            var img = GetImage(Localizable.Images.Rename36x36);
            ToolbarImage = img;
            MenuImage = img;
    }

    protected override bool SupportsDefaultColumn => true;

    protected override AtlCommand Command
    {
        get
        {
            var atlRenameColumn = new AtlRenameColumnSnippet().SnippetCommand as AtlRenameColumn;

            if (atlRenameColumn == null)
            {
                return new AtlNullCommand();
            }

            // FirstOrDefault leaves Column null when Nodes is empty.
            atlRenameColumn.Column = Nodes.FirstOrDefault();

            return atlRenameColumn;
        }
    }
}
