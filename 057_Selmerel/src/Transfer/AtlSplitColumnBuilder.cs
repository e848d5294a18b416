/*
 * Adds an Expression action with the current layout and appends one new string field per split
 * part, each computed by the matching split expression.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.Transfer;

internal class AtlSplitColumnBuilder : AtlCommandFlowBuilder
{
	public AtlSplitColumnBuilder(AtlCommand command)
		: base(command)
	{
	}

	protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
	{
		var command = (AtlSplitColumn)Command;
		FlowDocumentItemAction action = context.AddActionWithSameLayout(command, "Expression", context.GetUniqueActionNameFromActionNameProvider(command), true);
		BaseLayout layout = action.GetLayout();
		// Count drives the loop, so NewColumns and SplitExpressions must each hold at least that
		// many nodes. With Count 3, three fields named from the first three new columns are
		// appended at the end of the layout.
		int num = Convert.ToInt32(command.Count);
		for (int i = 0; i < num; i++)
		{
			BaseField baseField = layout.CreateField();
			var newColumns = command.NewColumns.Nodes;
			// A name already in the layout gets a unique variant instead of replacing the existing
			// field.
			baseField.Name = layout.GetUniqueName(newColumns[i].Name.Token);
			baseField.DataType = DataType.String;
			baseField.Length = 100L;
			baseField.Expression = command.SplitExpressions.Nodes.GetAt(i).Expression?.Expression;
			layout.Fields.Insert(layout.Fields.Count, baseField);
		}

		return action;
	}
}
