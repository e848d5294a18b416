/*
 * Move command variant that shifts the first node column to the left by a displacement, which
 * starts as the constant 1.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlMoveToLeftDisplacementControl : AtlMoveCommandControl
{
    public AtlMoveToLeftDisplacementControl()
    {
        Descriptor = Localizable.Commands.AtlMoveToLeft;
        var command = GetImage("DP_Move");
        ToolbarImage = command;
        MenuImage = command;
    }

    public override void IntializeMoveKey()
    {
        MoveKeyBase = new AtlMoveToLeft(MoveColumn, new AeConstant(1, Core.DataType.String));
    }
}
