/*
 * Toolbar command that builds an unstack (pivot) ATL command with fixed column names. It has a
 * pivot column and one constant driver value. It also has one key column, one column-name column
 * and two output columns. Command calls the generator on each read, so every use gets a new
 * instance.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl.Toolbar;

namespace Selmerel.Dataprep;

public class AtlCommandUnstackDataset : AtlCommandControlBase
{
    public AtlCommandUnstackDataset()
    {
        Descriptor = Localizable.Commands.AtlUnstackDataset;
        var icon = GetImage(Localizable.Images.UnStack36x36);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    AtlCommand GenerateUnStackCommand()
    {
        // The constant keeps its escaped double quotes, so the string value itself contains the
        // quote characters.
        var unstack = new AtlUnstackPivot(new AtlColumn("PivotColumn"),
                                new[] { new AtlConstant(new AeConstant("\"DriverValues\"", DataType.String)) })
        {
            // These nested collection initializers call Add on the Nodes collections the object
            // already holds, rather than assigning new collections.
            Keys =
            {
                Nodes =
                {
                    new AtlColumn("Keys")
                }
            },
            Columns =
            {
                Nodes =
                {
                    new AtlColumn("ColumnName")
                }
            },
            Output =
            {
                Nodes =
                {
                    new AtlColumn("ColumnName1"),
                    new AtlColumn("ColumnName2")
                }
            }
        };

        return unstack;
    }

    protected override AtlCommand Command => GenerateUnStackCommand();
}
