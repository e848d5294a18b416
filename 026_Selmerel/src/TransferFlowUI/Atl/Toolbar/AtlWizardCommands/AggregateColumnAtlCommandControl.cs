/*
 * Toolbar command that builds an aggregate ATL command with one placeholder entry. The entry
 * applies SumByGroup to a String-typed identifier made from the first node's name in brackets. It
 * writes the result to a String column named AggregatePlaceholder. SupportsDefaultColumn is true.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AggregateColumnAtlCommandControl : AtlCommandControlBase
{
    public AggregateColumnAtlCommandControl()
    {
        Descriptor = Localizable.Commands.AtlAggregateDataset;
        var atlAggregateDatasetImage = GetImage(Localizable.Images.Aggregate36x36);
        ToolbarImage = atlAggregateDatasetImage;
        MenuImage = atlAggregateDatasetImage;
    }
    
    protected override bool SupportsDefaultColumn => true;

    protected override AtlCommand Command
    {
        get
        {
            // With no nodes, the name is null and the interpolation yields "[]". A first node
            // named Amount gives "[Amount]".
            var aggregateColumns = new List<AtlAggregateFunctionOnExpression>
            {
                new AtlAggregateFunctionOnExpression(AggregateMapFunctionType.SumByGroup, new AtlExpression(new AeIdentifier($"[{Nodes.FirstOrDefault()?.Name}]")){DataType = Core.DataType.String}, new AtlColumn(new AeIdentifier("AggregatePlaceholder")){DataType = new AtlDataType(Core.DataType.String)})
            };

            var aggregateCommand = new AtlAggregate(new AtlSelectedAggregateFunctionsOnColumns(aggregateColumns), null);
            return aggregateCommand;
        }
    }
}
