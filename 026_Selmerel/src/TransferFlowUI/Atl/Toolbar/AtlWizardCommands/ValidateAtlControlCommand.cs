/*
 * Toolbar button with the validate descriptor that yields a null command and keeps the base
 * Enabled behaviour.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class ValidateAtlControlCommand : AtlToolbarButtonCommandControlBase
{
    public ValidateAtlControlCommand() => ToolbarButtonDescriptor = Localizable.Commands.AtlValidate;

    protected override AtlCommand Command => null;
}
