/*
 * Builds a Sort action over the current layout. It copies the distinct and case-sensitivity flags
 * and adds one sort key per key node.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class AtlSortBuilder : AtlCommandFlowBuilder
{
	public AtlSortBuilder(AtlCommand command)
		: base(command)
	{
	}

	protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
	{
		var command = (AtlSort)Command;
		string actionName = context.GetUniqueActionNameFromActionNameProvider(command);
		FlowDocumentItemAction action = context.AddActionWithSameLayout(command, "Sort", actionName, true);
		DataflowItemDataSort dataflowItemDataSort = (DataflowItemDataSort)action.ItemData;
		dataflowItemDataSort.DistinctValuesOnly = command.IsDistinct;
		dataflowItemDataSort.IsCaseSensitive = command.IsCaseSensitive;
		// Keys are appended in the order they are written in the command, each pairing a column
		// name with its sort order.
		IEnumerable<SortKey> sortKeys = from item in command.SortKeys.Nodes
			select new SortKey(item.Column.Name.Token, item.SortOrder);
		dataflowItemDataSort.SortKeys.AddRange(sortKeys);
		return action;
	}
}
