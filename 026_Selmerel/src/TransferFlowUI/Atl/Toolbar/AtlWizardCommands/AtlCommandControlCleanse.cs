/*
 * Toolbar button command that builds an ATL remove-characters command with
 * RemoveSpecifiedCharacters set, applied to the selected columns.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlCommandControlCleanse : AtlToolbarButtonCommandControlBase
{
    public AtlCommandControlCleanse()
    {
        ToolbarButtonDescriptor = Localizable.Commands.AtlCleanseDataset;
    }

    protected override AtlCommand Command
    {
        get
        {
            AtlRemoveCharacters atlCleanseDataCommand = new AtlRemoveCharacters { RemoveSpecifiedCharacters = true };
            // Each read of Command assigns whatever AtlSelectedColumns holds at that moment.
            atlCleanseDataCommand.Columns = AtlSelectedColumns;
            return atlCleanseDataCommand;
        }
    }
}
