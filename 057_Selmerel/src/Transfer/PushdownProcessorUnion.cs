/*
 * Merges two or more pushdown-eligible inputs that share a database instance into one UNION query,
 * which replaces them in the flow. For each map group with an anchor, BuildQuery wraps that
 * input's current query as a derived table and selects every union layout field under a shared
 * alias. The per-input queries are chained through their Union links. The first input built
 * registers the output elements and repoints outgoing maps. The finished query is stored as
 * immutable on the source chosen by First, which then takes the union's place, and incoming maps
 * are cloned beforehand and re-added after rerouting.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

[PushdownProcessor("Union")]
internal class PushdownProcessorUnion : PushdownActionProcessorBase
{
    private readonly DataflowItemDataUnion Union;

    public PushdownProcessorUnion(DataflowChainItemBase chainItem, PushdownContext context) : base(chainItem, context, false)
    {
        Union = (DataflowItemDataUnion)chainItem.Action.ItemData;
    }

    /// <summary>
    /// The union stores a complete query of its own instead of adding to a preceding mutable one.
    /// </summary>
    protected override bool NeedsMutableQuery => false;

    public override bool CanPushdown
    {
        get
        {
            // Fewer than two inputs is refused without a message.
            if (ChainItem.PrecedingSetProcessors.Count < 2) return false;

            DataflowChainItemBase pivot = null;

            foreach (var previous in ChainItem.PrecedingSetProcessors)
            {
                // Every input must be eligible. Each eligible input is compared with the one
                // before it, so by chaining they all share one database instance.
                if (CommonPushdownMethods.IsPushdownEligibleSource(previous.Action))
                {
                    if (pivot != null)
                    {
                        if (!CommonPushdownMethods.IsDatabaseInstanceSame(previous.Action, pivot.Action))
                            return false;
                    }

                    pivot = previous;
                }
                else
                    return false;
            }

            return true;
        }
    }

    protected override bool Pushdown()
    {
        var query = new SqlQuery();
        SqlQuery pivot = null;
        var paths = new PushdownElementDictionary();

        var clone = ChainItem.PrecedingSetProcessors.Select(item => item.Action).ToArray();
        var verifier = new DataflowVerifier(ChainItem) { IsPushdown = true };
        var messages = new VerificationMessageList();
        var groups = Union.GetMapGroups(verifier, messages);

        var sourceAction = Context.PushdownSource(First(clone));
        var sourceInfo = CommonPushdownMethods.GetPushdownInfo(sourceAction);

        // The maps are copied before the inputs are removed, so they can be rerouted to the
        // surviving source afterwards.
        var cloneMaps = GetIncomingMapsClone(sourceAction.Name);

        for (int i = 0; i < Union.InputItems.Count; i++)
        {
            var map = groups[i];
            // Groups without an anchor are skipped and contribute no SELECT.
            if (map.Anchor == null) continue;

            var actionName = map.Anchor.NonDefaultTopMetaName;
            var actionx = ChainItem.PrecedingSetProcessors.FirstOrDefault(item => item.Name == actionName)?.Action;
            var action = Context.PushdownSource(actionx);
            var parser = BuildQuery(action, i, paths);

            // The first query becomes the head. Each later query is attached to the previous one's
            // Union, which gives a linked chain q0 then q1 then q2.
            if (pivot is null)
            {
                query = parser;
                pivot = query;
            }
            else
            {
                pivot.Union = new SqlUnion { UnionQuery = parser };
                pivot = parser;
            }

            RemoveAction(action.Name);
        }

        sourceInfo.SetQuery(query, ChainItem.Name, PushdownQueryStatus.Immutable, paths);
        // The union keeps its own connection if one is set, and otherwise takes the source's.
        DbInfo ??= sourceInfo.DbInfo;
        ReplaceCurrentAction(sourceAction);
        Context.ReRouteIncompingMapping(cloneMaps, sourceAction.Name);
        Context.Document.Maps.AddRange(cloneMaps);

        return true;
    }

    protected override void ReplaceCurrentAction(FlowDocumentItemAction sourceAction)
    {
        var sourceActionInfo = CommonPushdownMethods.GetPushdownInfo(sourceAction);
        TranformOutgoingMaps(sourceActionInfo.IsTransformation);
        base.ReplaceCurrentAction(sourceAction);
    }

    private static FlowDocumentItemAction First(FlowDocumentItemAction[] precedingList)
    {
        // A transformation input is preferred as the surviving source. Otherwise the first input
        // is used, or null when there are none.
        var transformation = precedingList.FirstOrDefault(x => x.SourceActionRole == FlowActionRole.Transformation);
        if (transformation == null)
        {
            return precedingList.FirstOrDefault();
        }

        return transformation;
    }

    private SqlQuery BuildQuery(FlowDocumentItemAction current, int index, PushdownElementDictionary dict)
    {
        var currentInfo = CommonPushdownMethods.GetPushdownInfo(current);
        var inputName = Union.InputItems[index];
        // Only the first input's call finds the dictionary empty, so elements are registered once.
        var registerFields = dict.Count == 0;
        var start = currentInfo.CurrentQuery;

        var query = new SqlQuery()
        {
            From = { Table = new SqlDerivedTable(start, currentInfo.SourceItemName) }
        };

        foreach (var field in Union.Layout.Fields)
        {
            var destField = $"{ChainItem.Name}.{inputName}.{field.Name}";
            // For an action "U" and a field "Id", the column is "U_Id" at path "U.U_Id". The name
            // is identical in every branch, so the UNION columns line up.
            var colName = $"{ChainItem.Name}_{field.Name}";
            var newPath = $"{ChainItem.Name}.{colName}";
            var connection = Document.Maps[destField];
            SqlExpression expr;
            if (connection is null)
            {
                // An input with no map to this field contributes NULL in that column.
                expr = new SqlNull();
            }
            else
            {
                var pdElement = currentInfo.GetElement(connection.Start);
                // Elements flagged IsCopntextOrSingleton carry their own expression. Other
                // elements are read by column name from the derived table.
                expr = pdElement.IsCopntextOrSingleton
                    ? pdElement.Expression
                    : new SqlColumn()
                        { Name = pdElement.ColumnName };
            }

            query.Select.SelectItems.Add(new SqlSelectItemExpression(expr, colName));

            // add to field dictionary for later use
            if (registerFields)
            {
                var outputPath = $"{ChainItem.Name}.Output.{field.Name}";
                // Maps leaving "U.Output.Id" are repointed to "U.U_Id".
                var maps = Context.GetMapsBySource(outputPath);
                foreach (var map in maps)
                    map.Start = newPath;

                var union = new PushdownElement()
                {
                    Path = newPath,
                    ColumnName = colName,
                    Expression = new SqlColumn() { Name = colName },
                    Key = newPath,
                    MetaElement = field
                };

                dict.Add(union);
            }
        }

        return query;
    }
}
