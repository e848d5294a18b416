/*
 * Toolbar control that builds a read-from-query command. The command pairs a connection identifier
 * with an AQL query that selects one item from one dataset. Every name is fixed angle-bracketed
 * text wrapped in square brackets and held as an identifier.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class ReadFromAqlQueryControlCommand : AtlCommandControlBase
{
    public ReadFromAqlQueryControlCommand()
    {
        Descriptor = Localizable.Commands.AtlToolbarReadAql;
            var img = GetImage("DP_ReadAQL");
            ToolbarImage = img;
            MenuImage = img;
    }

    protected override AtlCommand Command
    {
        get
        {
            // Unlike the SQL read control, which uses the bare angle-bracketed names, these names
            // also carry square brackets.
            var atlConnectionExp = new AeIdentifier("[<SharedConnectionName>]");
            var aqlQuery = new AqlQuery
            {
                From = new AqlFrom
                {
                    Token = "[<DatasetName>]",
                    FromObject = new AeIdentifier("[<DatasetName>]")
                },
                Select = new AqlSelect
                {
                    Items = new AqlItemList<AqlSelectItemBase>
                    {
                        new AqlSelectItem
                        {
                            Expression = new AeIdentifier("[<AQLQuery>]")
                        }
                    }
                }
            };

            var atlQuery = new AtlAqlQuery
            {
                Query = aqlQuery
            };

            var cmd = new AtlReadFromQuery(atlConnectionExp, atlQuery);
            return cmd;
        }
    }
}
