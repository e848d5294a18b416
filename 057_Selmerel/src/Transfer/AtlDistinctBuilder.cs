/*
 * Adds a distinct action whose key columns are the command's listed columns, in listed order.
 */
using System.Linq;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class AtlDistinctBuilder : AtlCommandFlowBuilder
{
    public AtlDistinctBuilder(AtlCommand command) : base(command)
    {
    }

    protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
    {
        var distinctCommand = (AtlDistinct) Command;
        var item = context.AddActionWithSameLayout(
            distinctCommand,
            Constants.AtlFunctions.Distinct,
            context.GetUniqueActionNameFromActionNameProvider(distinctCommand));
        var itemData = (DataflowItemDataDistinct) item.ItemData;
        // Key names are appended to any already present, and an empty column list adds none.
        itemData.KeyFieldNames.AddRange(distinctCommand.Columns.Nodes.Select(item => item.Name.Token));
        return item;
    }
}
