/*
 * Builds the same publishing flow as the table variant but replaces the output step with a card.
 * The inherited GetActions still runs the request step, the SQL lookup, this card step and the
 * response, in that order.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	public class ActionGenerationPublishingMetrics : ActionGenerationPublishingTable
	{
		public ActionGenerationPublishingMetrics(IServerComponentHost host, MetricGenerationInfo info)
			: base(host, info)
		{
		}

		protected override FlowDocumentItemAction GetMetricsAction()
		{
			var card = new DataflowItemDataCard
			{
				Name = FlowTemplates.Card.Prefix,
				MetricProperties = MetricInfo.MetricProperties
			};

			var action = new FlowDocumentItemAction("Card", FlowTemplates.Card.Prefix) { ItemData = card };
			return action;
		}
	}
}
