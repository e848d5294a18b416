/*
 * Move command variant that places the first node column after the column named by
 * DefaultColumnName. It reuses the base Command getter, which calls IntializeMoveKey.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlMoveAfterCommandControl : AtlMoveCommandControl
{
    public AtlMoveAfterCommandControl()
    {
        Descriptor = Localizable.Commands.AtlMoveAfter;
        var command = GetImage("DP_Move");
        ToolbarImage = command;
        MenuImage = command;
    }

    public override void IntializeMoveKey()
    {
        MoveKeyBase = new AtlMoveAfterColumn(MoveColumn, DefaultColumnName);
    }
}
