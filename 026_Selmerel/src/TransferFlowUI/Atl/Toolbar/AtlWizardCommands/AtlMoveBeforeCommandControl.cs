/*
 * Move command variant that places the first node column before the column named by
 * DefaultColumnName. It reuses the base Command getter, which calls IntializeMoveKey.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlMoveBeforeCommandControl : AtlMoveCommandControl
{
    public AtlMoveBeforeCommandControl()
    {
        Descriptor = Localizable.Commands.AtlMoveBefore;
        var command = GetImage("DP_Move");
        ToolbarImage = command;
        MenuImage = command;
    }

    public override void IntializeMoveKey()
    {
        MoveKeyBase = new AtlMoveBeforeColumn(MoveColumn, DefaultColumnName);
    }
}
