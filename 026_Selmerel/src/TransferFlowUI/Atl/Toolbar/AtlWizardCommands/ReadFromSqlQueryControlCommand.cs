/*
 * Toolbar control that builds a read-from-query command from the connection identifier
 * <SharedConnectionName> and an SQL query whose statement is the identifier <SQLQuery>.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class ReadFromSqlQueryControlCommand : AtlCommandControlBase
{
    public ReadFromSqlQueryControlCommand()
    {
        Descriptor = Localizable.Commands.AtlToolbarReadSql;
            var img = GetImage("DP_ReadSQL");
            ToolbarImage = img;
            MenuImage = img;
    }

    protected override AtlCommand Command =>
        new AtlReadFromQuery(new AeIdentifier("<SharedConnectionName>"),
            new AtlSqlQuery { SqlStatement = new AtlExpression(new AeIdentifier("<SQLQuery>")) });
}
