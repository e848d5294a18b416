/*
 * Move command variant that shifts the first node column to the right by a displacement, which
 * starts as the constant 1.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlMoveToRightDisplacementControl : AtlMoveCommandControl
{
    public AtlMoveToRightDisplacementControl()
    {
        Descriptor = Localizable.Commands.AtlMoveToRight;
        var command = GetImage("DP_Move");
        ToolbarImage = command;
        MenuImage = command;
    }

    public override void IntializeMoveKey()
    {
        MoveKeyBase = new AtlMoveToRight(MoveColumn, new AeConstant(1, Core.DataType.String));
    }
}
