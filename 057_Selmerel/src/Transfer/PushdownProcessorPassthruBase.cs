/*
 * Folds a passthrough action into its preceding pushed source. A hierarchical layout rules
 * pushdown out. When the source's query is mutable, only the maps are rerouted and the passthrough
 * is removed. Otherwise the source query is wrapped as a derived table under a new mutable query,
 * which subclasses can extend through AddTopAndSkip. The renamed source action then takes the
 * passthrough's place.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal abstract class PushdownProcessorPassthruBase : PushdownActionProcessorBase
{
    private PushdownActionInfo PdInfo;

    private FlowDocumentItemAction PushedSource;

    protected PushdownProcessorPassthruBase(DataflowChainItemBase chainItem, PushdownContext context)
        : base(chainItem, context, false) { }

    public override bool CanPushdown
    {
        get
        {
            var sourceItem = Context.PushdownSource(PrecedingSource);
            var itemData = (DataflowItemDataWithLayout)ChainItem.Action.ItemData;
            var layout = itemData.Layout;

            // Any referenced or child layout blocks pushdown before expressions are checked.
            if (layout.Referenced.Count > 0 || layout.Children.Count > 0)
            {
                Messages.Add(Localizable.Messages.CannotPushdownLayoutWithHierarchy.Text);
                return false;
            }

            return CanPushdownExpressions(sourceItem, ((DataflowItemDataWithLayout)ChainItem.Action.ItemData).Layout);
        }
    }

    protected override bool Pushdown()
    {
        PushedSource = Context.PushdownSource(PrecedingSource);
        PdInfo = CommonPushdownMethods.GetPushdownInfo(PushedSource);

        if (!PdInfo.IsMutableQuery)
        {
            return PushdownQuery();
        }

        return PushdownTable();
    }

    private bool PushdownTable()
    {
        var itemData = (DataflowItemDataWithLayout)ChainItem.Action.ItemData;

        RerouteMaps(PushedSource, itemData.Layout);

        RemoveAction(ChainItem.Name);
        return true;
    }

    protected virtual void AddTopAndSkip(SqlQuery query) { }

    private bool PushdownQuery()
    {
        var alias = new SqlDerivedTable(CommonPushdownMethods.GetPushdownInfo(PushedSource).CurrentQuery, PrecedingSource.Name);

        var query = PdInfo.BuildMutableQuery(ChainItem, PrecedingSource.Name, true);

        AddTopAndSkip(query);

        query.From.Table = alias;

        // Removed under its old name first, because the line after SetQuery renames it to the
        // chain item's name.
        RemoveAction(PushedSource.Name);

        PdInfo.SetQuery(query, ChainItem.Name, PushdownQueryStatus.Mutable, null);
        PushedSource.Name = ChainItem.Name;
        ReplaceCurrentAction(PushedSource);

        return true;
    }
}
