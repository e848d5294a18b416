/*
 * Pushes an aggregate action into the preceding source's SQL. The source's current query becomes a
 * derived table, and a new query selects each layout field either inside the provider's aggregate
 * function or as a plain value that is also added to GROUP BY. CanPushdown has to pass first,
 * because it confirms the provider names every aggregate function that Pushdown asks for. Pushdown
 * installs the new query as immutable on the source's pushdown info and clones the source's
 * incoming maps. It then removes the source action, turns it into this action, and adds the
 * rerouted clones back.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

[PushdownProcessor("Aggregate")]
internal class PushdownProcessorAggregate : PushdownActionProcessorBase
{
    private readonly DataflowItemDataAggregate Aggregate;

    public PushdownProcessorAggregate(DataflowChainItemBase chainItem, PushdownContext context) :
        base(chainItem, context)
    {
        // The cast requires the chain item's data to be an aggregate; any other type throws here.
        Aggregate = (DataflowItemDataAggregate)chainItem.Action.ItemData;
    }

    protected override bool NeedsMutableQuery => false;

    public override bool CanPushdown
    {
        get
        {
            // Stops at the first function the provider has no name for and records one message.
            // Fields without a function are not checked.
            foreach (AggregateMapperField @field in Aggregate.Layout.Fields)
            {
                if (@field.AggregateFunction != AggregateMapFunctionType.None)
                {
                    var function = Provider.GetAggregateFunction(@field.AggregateFunction);
                    if (function == null)
                    {
                        Messages.Add(string.Format(
                            Localizable.Messages.CannotPushdownP0_AggregateFunctionP1IsNotSupportedByDatabaseProviderP2.Text,
                            ChainItem.Name, @field.AggregateFunction, Provider.Name));
                        return false;
                    }
                }
            }

            return true;
        }
    }

    protected override bool Pushdown()
    {
        var pushedSource = Context.PushdownSource(PrecedingSource);
        var sourcePdInfo = pushedSource.GetPushdownInfo();
        var dbInfo = sourcePdInfo.DbInfo;
        var provider = dbInfo.GetProvider();
        var currentQuery = sourcePdInfo.CurrentQuery;

        // The current query is nested under the source item name, which the default columns below
        // use as their table alias.
        var derivedTable = new SqlDerivedTable(currentQuery, sourcePdInfo.SourceItemName);

        var dict = new PushdownElementDictionary();

        var aggSql = new SqlQuery
        {
            From = new SqlFrom()
                { Table = derivedTable }
        };

        var groupByList = new List<SqlExpression>();
        // Converted with column aliases. Null means some field failed, and the processor gives up
        // before the document is changed.
        var expressions = BuildExpressionElements(pushedSource);
        if (expressions == null)
        {
            return false;
        }

        // Layout order decides both the SELECT order and the GROUP BY order.
        foreach (AggregateMapperField field in Aggregate.Layout.Fields)
        {
            AddToAggregateQuery(field);
        }

        foreach (var gb in groupByList)
        {
            aggSql.GroupBy.Columns.Add(gb);
        }

        sourcePdInfo.SetQuery(
            aggSql,
            ChainItem.Name,
            PushdownQueryStatus.Immutable,
            dict
        );

        // Cloned before the source action is removed, so the copies can be rerouted and added back
        // afterwards.
        var maps = GetIncomingMapsClone(actionName: pushedSource.Name);

        RemoveAction(pushedSource.Name);
        ReplaceCurrentAction(pushedSource);
        Context.ReRouteIncompingMapping(maps, pushedSource.Name);
        Document.Maps.AddRange(maps);

        return true;

        // Flattens the field into one column alias. For aggregate Agg and field Total, a
        // transformation source gives column Agg_Output_Total at path Agg.Output.Agg_Output_Total.
        // Any other source gives Agg_Total at Agg.Agg_Total.
        void AddToAggregateQuery(AggregateMapperField field)
        {
            var oldName = Aggregate.Name + "." + field.Name;
            var newName = sourcePdInfo.IsTransformation
                ? $"{Aggregate.Name}_Output_{field.Name}"
                : Aggregate.Name + "_" + field.Name;
            var newPath = sourcePdInfo.IsTransformation ? $"{Aggregate.Name}.Output.{newName}" : Aggregate.Name + "." + newName;
            var startElement = sourcePdInfo.GetStartColumn(oldName);

            var pdElement = new PushdownElement
            {
                Key = newPath,
                MetaElement = field,
                Path = newPath,
                ColumnName = newName
            };

            dict.Add(pdElement);

            SqlExpression value;
            if (!expressions.TryGetValue(field.Name, out var convertedExpression))
            {
                // If this field has no expression, make the default a column from the input dataset
                value = new SqlColumn()
                {
                    Name = startElement,
                    TableAlias = sourcePdInfo.SourceItemName
                };
            }
            else
            {
                value = convertedExpression.OriginalSql;
            }

            // Every field without an aggregate function becomes a grouping key, so each
            // non-aggregated select item also appears in GROUP BY.
            if (field.AggregateFunction != AggregateMapFunctionType.None)
            {
                AddFunction(field, pdElement, value);
            }
            else
            {
                pdElement.Expression = value;
                groupByList.Add(value);
            }

            AddField(oldName, newName, newPath, pdElement);
        }

        // The function name comes from the source's provider, and it gets exactly one argument.
        void AddFunction(AggregateMapperField field, PushdownElement pdElement, SqlExpression value)
        {
            var aggrName = provider.GetAggregateFunction(field.AggregateFunction);
            var func = new SqlFunction
                { Name = aggrName };

            // Fix for MA-12647
            // Db2 doesn't crash at runtime when calculating SUM on integers, but it will return 0
            if (field.DataType == DataType.Integer && aggrName.Equals("SUM", StringComparison.CurrentCultureIgnoreCase))
            {
                value = Provider.PushdownInfo.Convert(value, field.DataType, field.DataType);
            }

            // Fix for MA-10212
            // With Db2, AVG returns a NUMBER type, and while filling the output data in BigQuery,
            // the Db2 driver fails with the field being a decimal, and not a number.
            // This is solved by casting the value just for the AVG aggregate.
            if (field.DataType == DataType.Decimal && aggrName.Equals("AVG", StringComparison.CurrentCultureIgnoreCase))
            {
                value = Provider.PushdownInfo.Convert(value, field.DataType, field.DataType);
            }

            func.Parameters.Add(value);
            pdElement.Expression = func;
        }

        // Adds the select item under the flattened alias. Maps that started at the old
        // Aggregate.Field path are repointed to the new path.
        void AddField(string path, string newName, string newPath, PushdownElement pdElement)
        {
            aggSql.Select.SelectItems.Add(
                new SqlSelectItemExpression(
                    pdElement.Expression,
                    alias: newName
                )
            );

            foreach (var oldMap in Context.GetMapsBySource(path))
            {
                oldMap.Start = newPath;
            }
        }
    }

    /// <summary>
    /// Adds Output to two-part outgoing start paths when the source is a transformation, then does
    /// the base rename and rebuild.
    /// </summary>
    protected override void ReplaceCurrentAction(FlowDocumentItemAction sourceAction)
    {
        TranformOutgoingMaps(
            isTransformation: sourceAction.GetPushdownInfo().IsTransformation
        );
        base.ReplaceCurrentAction(sourceAction);
    }

    /// <summary>
    /// Returns null if any field failed. The messages stay in settings and are not copied into
    /// Messages.
    /// </summary>
    private Dictionary<string, ConvertedExpression> BuildExpressionElements(
        FlowDocumentItemAction pushedSource
    )
    {
        var settings = CreateSetting(pushedSource, Aggregate.Layout);

        var expressions = BuildSqlExpressions(settings, true);

        if (settings.Messages.Count > 0)
            return null;

        return expressions;
    }
}
