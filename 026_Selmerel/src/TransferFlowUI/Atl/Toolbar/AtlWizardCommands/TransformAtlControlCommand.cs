/*
 * Toolbar button with the transform descriptor that yields a null command and keeps the base
 * Enabled behaviour.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class TransformAtlControlCommand : AtlToolbarButtonCommandControlBase
{
    public TransformAtlControlCommand() => ToolbarButtonDescriptor = Localizable.Commands.AtlTransform;

    protected override AtlCommand Command => null;
}
