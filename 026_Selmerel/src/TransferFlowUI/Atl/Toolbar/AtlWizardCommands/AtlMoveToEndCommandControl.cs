/*
 * Move command variant that sends the first node column to the end. Unlike the base, it turns
 * preview support on.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlMoveToEndCommandControl : AtlMoveCommandControl
{
    protected override bool SupportsPreview => true;

    public AtlMoveToEndCommandControl()
    {
        Descriptor = Localizable.Commands.AtlMoveToEnd;
        var command = GetImage("DP_Move");
        ToolbarImage = command;
        MenuImage = command;
    }

    public override void IntializeMoveKey()
    {
        MoveKeyBase = new AtlMoveToEnd(MoveColumn);
    }
}
