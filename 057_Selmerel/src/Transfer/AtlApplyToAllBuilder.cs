/*
 * Adds an apply-to-all action that keeps the current layout, stores the command's expression on it
 * and returns that action.
 */
using Selmerel.Core;   
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;
namespace Selmerel.Transfer;

internal class AtlApplyToAllBuilder : AtlCommandFlowBuilder
{
	public AtlApplyToAllBuilder(AtlCommand command) : base(command)
	{
	}

	protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
	{
		var command = (AtlApplyExpToAll)Command;

		var condition = context.AddActionWithSameLayout(command, "ApplyToAll",
			context.GetUniqueActionNameFromActionNameProvider(command), true);

		// The cast assumes the action was created with ApplyToAll item data.
		var cond = (DataflowItemDataApplyToAll)condition.ItemData;
		cond.Expression = command.ApplyExpression.Expression.Expression;

		return condition;
	}
}
