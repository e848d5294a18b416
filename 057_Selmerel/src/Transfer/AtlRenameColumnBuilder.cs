/*
 * Builds an Expression action with the same layout as the current input, then renames one column
 * in it. Every data map that ended at the old column name is redirected to the new name.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.Transfer;

public class AtlRenameColumnBuilder : AtlCommandFlowBuilder
{
	public AtlRenameColumnBuilder(AtlCommand command)
		: base(command)
	{
	}

	protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
	{
		var command = (AtlRenameColumn)Command;
		FlowDocumentItemAction action = context.AddActionWithSameLayout(command, "Expression", context.GetUniqueActionNameFromActionNameProvider(command), true);
		BaseLayout layout = action.GetLayout();
		string columnName = command.Column.Name.Token;
		void RenameField()
		{
			string text = command.newColumnName?.Token;
			// An empty or missing new name leaves both the layout and the maps unchanged. Maps are
			// retargeted by matching their full action.column end path, then the field itself is
			// renamed.
			if (!string.IsNullOrEmpty(text))
			{
				context.Dataflow.Maps.Where((FlowDocumentItemMap item) => item.End == action.Name + "." + columnName).ForEach(delegate(FlowDocumentItemMap item)
				{
					item.End = action.Name + "." + text;
				});
				layout.Fields.Rename(columnName, text);
			}
		}

		RenameField();
		return action;
	}
}
