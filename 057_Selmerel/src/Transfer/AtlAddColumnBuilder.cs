/*
 * Handles an ATL add-column command by adding an expression action that copies the current layout
 * and then inserting one new field into that layout.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class AtlAddColumnBuilder : AtlCommandFlowBuilder
{
	public AtlAddColumnBuilder(AtlCommand info) : base(info)
	{
	}

	protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
	{
        var command = (AtlAddColumn)Command;
		
		var condition = context.AddActionWithSameLayout(command, "Expression",
			context.GetUniqueActionNameFromActionNameProvider(command), true);

		var layout = condition.GetLayout();

		BaseField BuildField()
        {
			var colSpec = command.Column;
			var field = layout.CreateField();

			field.Name = colSpec.Name.Token;
			// The data type defaults to String and the header to the column name.
			field.DataType = colSpec.DataType?.Type ?? DataType.String;
			field.Expression = colSpec.Expression?.Expression?.Expression;
			field.Header = colSpec.Header?.Token ?? field.Name;

			return field;
		}

		var newField = BuildField();
		// Without an index the field is appended; an index greater than the field count makes
		// Insert throw.
		var addAt = command.Column.Index == null
			? layout.Fields.Count
			: Convert.ToInt32(command.Column.Index.Value);
		layout.Fields.Insert(addAt, newField);
		
		return null;
	}
}
