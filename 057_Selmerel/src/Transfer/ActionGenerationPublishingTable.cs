/*
 * Produces the ordered action list for a publishing flow that answers a REST request with the rows
 * of one SQL query, shaped as a table. MetricInfo is set once in the constructor and supplies the
 * resource name, the query text, the metric properties and the column list. Subclasses override
 * GetMetricsAction to change only the output step.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Rest;

namespace Selmerel.Transfer
{
	public class ActionGenerationPublishingTable : ActionGenerationPublishingGraphs
	{
		protected MetricGenerationInfo MetricInfo;

		public ActionGenerationPublishingTable(IServerComponentHost host, MetricGenerationInfo info) : base(host)
		{
			MetricInfo = info;
		}

		public override IEnumerable<FlowDocumentItemAction> GetActions()
		{
			// The request step comes first and the response step last, with the SQL lookup and the
			// output step between them in that order.
			var actions = new FlowDocumentActionList
			{
				PreAppendRestRequest(MetricInfo?.Resource, Parameters()),
				GetDbSourceLookup(),
				GetMetricsAction(),
				AppendRestResponse(),
			};
            
			return actions;
		}

		protected override FlowDocumentItemAction GetDbSourceLookup()
		{
			var entityItem = new DataflowItemDataSourceSqlQuery
			{
				Name = FlowTemplates.SQLQuerySource.Prefix,
				ActionRole = FlowActionRole.Transformation,
				DbInfo = Host.DbInfo,
				SqlStatement = MetricInfo?.QueryText
			};
        
			// The layout is built from the query before the action is wrapped.
			entityItem.BuildLayout(null);
        
			var action = new FlowDocumentItemAction("SQLQuerySource", FlowTemplates.SQLQuerySource.Prefix)
			{
				ItemData = entityItem
			};
			return action;
		}

		protected virtual FlowDocumentItemAction GetMetricsAction()
		{
			var table = new DataflowItemDataTable
			{
				Name = FlowTemplates.Table.Prefix,
				MetricProperties = MetricInfo.MetricProperties,
			};

			// Each ColumnInfo entry becomes one string field named after it, whatever its real
			// data, so the table layout follows the column order. ColumnInfo and MetricInfo must
			// both be set before this runs.
			MetricInfo.ColumnInfo.ForEach(x => table.Layout.AddField(x.Name, DataType.String));
			var action = new FlowDocumentItemAction("Table", FlowTemplates.Table.Prefix) { ItemData = table };

			return action;
		}
	}
}
