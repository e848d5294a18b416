/*
 * Adds a filter action whose expression is the command's parsed filter expression.
 */
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class AtlFilterBuilder : AtlCommandFlowBuilder
{
    public AtlFilterBuilder(AtlCommand command) : base(command)
    {
    }

    protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
    {
        var filterCommand = (AtlFilter) Command;
        var item = context.AddActionWithSameLayout(
            filterCommand,
            Constants.AtlFunctions.Filter,
            context.GetUniqueActionNameFromActionNameProvider(filterCommand));
        var itemData = (DataflowItemDataFilter) item.ItemData;
        // The expression is taken from the parsed filter node rather than rebuilt, so it carries
        // the script's own expression text.
        itemData.Expression = filterCommand.FilterExpression.Expression.Expression;
        return item;
    }
}
