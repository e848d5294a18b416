/*
 * Move command variant that sends the first node column to a specified index, which starts as the
 * constant 0.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlMoveToIndexCommandControl : AtlMoveCommandControl
{
    public AtlMoveToIndexCommandControl()
    {
        Descriptor = Localizable.Commands.AtlMoveToIndex;
        var command = GetImage("DP_Move");
        ToolbarImage = command;
        MenuImage = command;
    }

    public override void IntializeMoveKey()
    {
        MoveKeyBase = new AtlMoveToSpecifiedIndex(MoveColumn, new AeConstant(0, Core.DataType.String));
    }
}
