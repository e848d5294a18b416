/*
 * Toolbar button with the organize descriptor that yields a null command and does not override
 * Enabled.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class OrganizeColumnAtlControlCommand : AtlToolbarButtonCommandControlBase
{
    public OrganizeColumnAtlControlCommand() => ToolbarButtonDescriptor = Localizable.Commands.AtlOrganize;

    protected override AtlCommand Command => null;
}
