/*
 * Stacks groups of input values into rows with a Normalize action. A Passthru2 action copies the
 * current layout and gains an extra field for each value that is a computed expression. Each value
 * is then mapped from the passthrough into one of the Normalize action's inputs, under the output
 * column at the same position. The Normalize action is returned.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer;

internal class AtlStackBuilder : AtlCommandFlowBuilder
{
	public AtlStackBuilder(AtlCommand command)
		: base(command)
	{
	}

	protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
	{
		var command = (AtlStack)Command;
		FlowDocumentItemAction beforeNormalize = context.AddActionWithSameLayout(command, "Passthru2", null!, true);
		FlowDocumentItemAction normalizeAction = context.CreateAction("Normalize", context.GetUniqueActionNameFromActionNameProvider(command));
		DataflowItemDataNormalize itemDataNormalize = (DataflowItemDataNormalize)normalizeAction.ItemData;
		BaseLayout passthruLayout = beforeNormalize.GetLayout();
		// metaIndex counts selected-expression lists across all groups, so each list feeds its own
		// input meta: Input_0, Input_1, and so on.
		int metaIndex = 0;
		itemDataNormalize.MappingGroupCount = command.GroupMappings;
		command.Columns.Nodes.ForEach(delegate(AtlColumn outputColumn)
		{
			// Output columns without a data type default to String.
			itemDataNormalize.Layout.Fields.Add(new RecordField(outputColumn.Name.Token, outputColumn.DataType?.Type ?? DataType.String));
		});
		List<AtlValueGroup> valueGroups = command.ValueGroups.Nodes;
		context.Dataflow.Actions.Add(normalizeAction);
		valueGroups.ForEach(delegate(AtlValueGroup value)
		{
			value.Nodes.ForEach(delegate(AtlSelectedExpressions value)
			{
				string meta = string.Empty;
				int columnIndex = 0;
				value.Nodes.ForEach(delegate(AtlExpression expression)
				{
					meta = itemDataNormalize.InboundMeta.Referenced[$"{"Input"}_{metaIndex}"].Name;
					string text;
					// A bare identifier maps straight from the passthrough field of that name; any
					// other expression first becomes a new passthrough field.
					if (expression.Expression?.GetType() != typeof(AeIdentifier))
					{
						string name = GetNewFieldAndMap(passthruLayout, expression);
						text = beforeNormalize.Name + "." + name;
					}
					else
					{
						text = beforeNormalize.Name + "." + ((AeIdentifier)expression.Expression).Token;
					}

					// columnIndex restarts at zero for each list, so the n-th value maps to the
					// n-th output column. A list longer than Columns makes ElementAt throw.
					AeIdentifier name2 = command.Columns.Nodes.ElementAt(columnIndex++).Name;
					string text2 = $"{normalizeAction.Name}.{meta}.{name2.Token}";
					FlowDocumentItemMap item = new FlowDocumentItemMap(text, text2, MapType.Data);
					context.Dataflow.Maps.Add(item);
				});
				metaIndex++;
			});
		});
		return normalizeAction;
		// Adds a passthrough field named from FIELD, made unique within the layout, whose
		// expression computes the value; it returns that final name.
		static string GetNewFieldAndMap(BaseLayout passthruLayout, AtlExpression expr)
		{
			string text3 = passthruLayout.GetUniqueName("Field".ToUpper());
			BaseField baseField = new RecordField
			{
				Name = text3,
				Expression = expr.Expression.Expression
			};
			passthruLayout.Fields.Add(baseField);
			return baseField.Name;
		}
	}
}
