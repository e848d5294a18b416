/*
 * Pushes an apply-query-params action into the preceding source's query. Its layout expressions
 * are rerouted onto the source's pushdown info, the current ORDER BY and WHERE are tagged with
 * this action's name when sorting or filtering is enabled, and the action is removed. Its incoming
 * maps are cloned beforehand. Afterwards each clone is resolved to source elements, and the SQL
 * for every matched element is recorded as a named dynamic parameter on the pushdown info.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

[PushdownProcessor("ApplyQueryParams")]
internal class PushdownProcessorApplyQueryParams : PushdownActionProcessorBase
{
    private readonly DataflowItemDataApplyQueryParams ItemData;
    protected PushdownActionInfo PdInfo;
    private FlowDocumentItemAction PushedSource;

    public PushdownProcessorApplyQueryParams(
        DataflowChainItemBase chainItem,
        PushdownContext context) :
        base(chainItem, context)
    {
        ItemData = (DataflowItemDataApplyQueryParams)chainItem.Action.ItemData;
    }

    public override bool CanPushdown
    {
        get
        {
            // Only resolves and caches the pushed source; this action always reports itself as
            // pushable.
            PushedSource ??= Context.PushdownSource(PrecedingSource);
            return true;
        }
    }

    protected override bool Pushdown()
    {
        PushedSource = Context.PushdownSource(PrecedingSource);
        PdInfo = PushedSource.GetPushdownInfo();

        // Cloned before PushdownAction removes the action, because AddReplacementInfo reads them
        // afterwards.
        var queryMaps = GetIncomingMapsClone(actionName: ItemData.Name);
        PushdownAction();

        AddReplacementInfo(queryMaps);

        return true;
    }

    private void PushdownAction()
    {
        RerouteMaps(PushedSource, ItemData.Layout);
        AddQueryInfo();
        RemoveAction(ChainItem.Name);
    }

    private void AddQueryInfo()
    {
        if (ItemData.ApplySort)
        {
            PdInfo.CurrentQuery.OrderBy.AddDynamicAction(ItemData.Name);
        }

        if (ItemData.ApplyFilter)
        {
            PdInfo.CurrentQuery.Where.AddDynamicAction(ItemData.Name);
        }
    }

    private void AddReplacementInfo(IEnumerable<FlowDocumentItemMap> maps)
    {
        var dynamicParameters = new PushdownDynamicParameters(ItemData.Name);
        maps.ForEach(
            map =>
            {
                // A map is replaced by the source's maps that start at its end path, if there are
                // any. A parameter is added only when the start is a known element, and it is
                // named after the last node of the map's end path.
                if (PdInfo.MapsBySource.TryGetValue(map.End, out var mapsByEnd))
                {
                    mapsByEnd.ForEach(mp => AddInfo(mp));
                }
                else
                {
                    AddInfo(map);
                }

                return;

                void AddInfo(FlowDocumentItemMap mnp)
                {
                    if (PdInfo.Elements.TryGetValueEx(mnp.Start, out var pdElement))
                    {
                        var name = new ObjectPath(mnp.End).LastNode.Name;
                        var sql = DbInfo.GenerateSql(pdElement.Expression);

                        dynamicParameters.AddInfo(name, sql);
                    }
                }
            });
        PdInfo.DynamicParametersInfo.Add(dynamicParameters);
    }
}
