/*
 * Builds an aggregation as two actions: a passthru copy of the current layout that gains one
 * computed field per aggregate argument, and an aggregate action whose fields apply each function.
 * Each passthru field is mapped to its aggregate field, and the aggregate then becomes the current
 * dataset.
 */
using System.Runtime.CompilerServices;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class AtlAggregateBuilder : AtlCommandFlowBuilder
{
	public AtlAggregateBuilder(AtlCommand command) : base(command)
	{
	}

	protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
	{
		var command = (AtlAggregate)Command;

		var passthru = context.AddActionWithSameLayout(null, "Passthru2",
			"$Aggregate_Passthru", false);
		
		var passthruLayout = passthru.GetLayout();

		var aggregate = context.CreateAction("Aggregate",
			context.GetUniqueActionNameFromActionNameProvider(command));

		var aggregateLayout = aggregate.GetLayout();

		command.AggregateFunctions.Nodes.ForEach(column =>
		{
			var col = column.DestinationColumn.Name.Token;

			var name = col;
			var aggfield = new AggregateMapperField
			{
				Name          = name,
				AggregateFunction = column.Function,
				DataType      = column.ArgumentExpression.Expression.DataType
			};
			
			// Names are made unique separately in each layout, so the map has to use both returned
			// names rather than the column name.
			var passthruName = passthruLayout.GetUniqueName(name);
			var newfield = new RecordField
			{
				Name       = passthruName,
				Expression = column.ArgumentExpression.GetExpressionText(),
				DataType   = aggfield.DataType,
			};
			passthruLayout.Fields.Add(newfield);

			aggfield.Name = aggregateLayout.GetUniqueName(aggfield.Name);
			aggregateLayout.Fields.Add(aggfield);

			var map = context.MapBuilder.BuildMap(passthru, aggregate, passthruName, aggfield.Name);
			context.Dataflow.Maps.Add(map);
		});

		context.Dataflow.Actions.Add(aggregate);
		// Later commands read from the aggregate, not from the passthru.
		context.UpdateCurrentDataset(command, aggregate);
		return null;
	}
}
