/*
 * Move command variant that keeps the base move-to-start key and changes only the descriptor, the
 * image and preview support.
 */
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlMoveToStartCommandControl : AtlMoveCommandControl
{
    protected override bool SupportsPreview => true;

    public AtlMoveToStartCommandControl()
    {
        Descriptor = Localizable.Commands.AtlMoveToStart;
        var command = GetImage("DP_Move");
        ToolbarImage = command;
        MenuImage = command;
    }
}
