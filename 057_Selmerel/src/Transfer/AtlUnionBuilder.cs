/*
 * Builds a Union action that merges the current action with a second dataset. The union's output
 * is then routed through a passthru action, which becomes the step later commands continue from.
 * The command's return type decides which fields the union gets. Both inputs are then mapped into
 * it, and the second input uses the Input_2 target prefix.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class AtlUnionBuilder : AtlCommandFlowBuilder
{
	public AtlUnionBuilder(AtlCommand command) : base(command)
	{
	}

	protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
	{
		var command = (AtlUnion)Command;
		var left = context.CurrentAction;
		var leftLayout = left.GetLayout();
		var right = GetDatasource(context, command.RightDataset);
		var rightLayout = right.GetLayout();

		var buildUnion = new Func<FlowDocumentItemAction>(() =>
		{
			var union = context.CreateAction("Union", "Union");

			// All takes every left field plus the right fields the left layout cannot find, e.g.
			// left A,B and right B,C give A,B,C. Remaining keeps only the left fields. Matching
			// keeps the left fields that the right layout also finds.
			switch (command.ReturnType)
			{
				case UnionReturnType.All:
					context.CopyElements(left, union);
					context.CopyElements(right, union, item => leftLayout.GetElementIndex(item) < 0);
					break;
				case UnionReturnType.Remaining:
					context.CopyElements(left, union);
					break;
				case UnionReturnType.Matching:
					context.CopyElements(left, union, item => rightLayout.GetElementIndex(item) >= 0);
					break;
			}

			((DataflowItemDataUnion)union.ItemData).ClearMeta();
			union.Name = context.GetUniqueActionNameFromActionNameProvider(command);

			return union;
		});

		var unionAction = buildUnion();

		context.MapBuilder.AddMaps(left, unionAction, new AddMapOptions { FromTarget = true });
		context.MapBuilder.AddMaps(right, unionAction, new AddMapOptions { FromTarget = true, targetPrefix = "Input_2" });
		var passthru = context.CreateAction("Passthru2", "union_passthru");

		// The passthru copies the union's final layout field by field and reads from the union's
		// outbound prefix.
		unionAction.GetLayout().Fields.Cast<RecordField>().ForEach(item => context.AddField(item, passthru));
		context.MapBuilder.AddMaps(unionAction, passthru, new() {
			sourcePrefix = unionAction.ItemData.OutboundPrefix});

		// Both actions are added to the dataflow here, and only the passthru is returned.
		context.Dataflow.Actions.Add(unionAction);
		context.Dataflow.Actions.Add(passthru);

		return passthru;
	}
}
