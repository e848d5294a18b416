/*
 * Splits the current dataset into several outputs with a Route action. Each rule becomes a route
 * condition and an outbound path. For each path, a Passthru2 action receives maps from the route's
 * outbound meta and is registered as a named dataset. The route itself is added to the dataflow
 * last, and the method returns null.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;


namespace Selmerel.Transfer;

internal class AtlRouteBuilder : AtlCommandFlowBuilder
{
	public AtlRouteBuilder(AtlCommand command)
		: base(command)
	{
	}

	protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
	{
		var command = (AtlRoute)Command;
		List<string> outboundPaths = new List<string>();
		FlowDocumentItemAction query = context.CurrentDataset.CurrentAction;
		FlowDocumentItemAction routeAction = context.CreateActionWithSameLayout(query, "Route", context.GetUniqueActionNameFromActionNameProvider(command));
		DataflowItemDataRoute itemData = (DataflowItemDataRoute)routeAction.ItemData;
		itemData.RebuildMeta();
		context.MapBuilder.AddMaps(query, routeAction);
		command.Rules.Nodes.ForEach(delegate(AtlRouteRule rule)
		{
			DataflowRouteCondition item = new DataflowRouteCondition
			{
				Description = rule.Dataset.Token,
				ExpressionText = rule.Expression.Expression.Expression,
				IsDefault = (rule.Dataset.Token == "default")
			};
			itemData.Conditions.Add(item);
			outboundPaths.Add(rule.Dataset.Token);
		});
		if (command.DefaultRule != null)
		{
			// A separate default rule adds the outbound path "Default"; its dataset name comes
			// from that rule's dataset token further down.
			outboundPaths.Add("Default");
		}

		// Paths are handled in reverse order: for rules a and b plus a default rule, passthroughs
		// are created for Default, then b, then a. Each passthrough is named with the route name,
		// an underscore and the path.
		Enumerable.Reverse(outboundPaths).ToList().ForEach(delegate(string outboundPath)
		{
			IMetaObject start = itemData.OutboundMeta.Referenced[outboundPath];
			// Every element of the path's outbound meta is mapped from path.element on the route
			// to the same-named field on the passthrough.
			FlowDocumentItemAction passthru = context.CreateActionWithSameLayout(routeAction, "Passthru2", routeAction.Name + "_" + outboundPath);
			context.Dataflow.Actions.Add(passthru);
			(from item in start.Elements.Cast<IMetaElement>()
				select context.MapBuilder.BuildMap(routeAction, passthru, outboundPath + "." + item.Name, item.Name)).ForEach(new Action<FlowDocumentItemMap>(context.Dataflow.Maps.Add));
			string text = ((outboundPath == "Default") ? command.DefaultRule.Dataset.Token : outboundPath);
			context.Datasets.Add(new DatasetInfo(passthru, text));
			context.Datasets.Update(command, passthru, text);
		});
		context.Dataflow.Actions.Add(routeAction);
		// Returns null; the outputs are reached through the datasets registered above.
		return null;
	}
}
