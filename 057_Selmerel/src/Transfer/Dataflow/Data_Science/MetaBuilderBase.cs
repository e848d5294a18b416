/*
 * Base for builders that describe a data-science step's input and output as a tree of metadata
 * objects. GetMetaBuilder picks the concrete builder for an item. BuildDisplayMeta runs AddInbound
 * and then AddOutbound on a root named after the item, so the input description always precedes
 * the outputs in the root's referenced list.
 */
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow.Data_Science;

public abstract class MetaBuilderBase
{
    protected DataflowItemDataMultiGroupTransformation ItemData;

    public MetaBuilderBase(DataflowItemDataMultiGroupTransformation itemData)
    {
        ItemData = itemData;
    }

    public static MetaBuilderBase GetMetaBuilder(DataflowItemDataMultiGroupTransformation itemData)
    {
        // A preview type of 1 or 3 takes precedence over the item's concrete type, so even a
        // regression item set up that way gets the visualization builder.
        if ((object)itemData is ISupportsHTMLRendering supportsHTMLRendering)
        {
            StatsPreviewType val = supportsHTMLRendering.previewType;
            if ((int)val == 1 || (int)val == 3)
            {
                return new VisualizationMetaBuilder(itemData);
            }
        }
        MetaBuilderBase result;
        // The first matching type wins, and an item type not in this chain returns null, so the
        // caller has no builder to call BuildDisplayMeta on.
        if (itemData is DataflowItemDataGeneralizedLinearModel)
        {
            result = new GeneralizedLinearModelMetaBuilder(itemData);
        }
        else if (itemData is DataflowItemDataLinearRegression)
        {
            result = new LinearRegressionMetaBuilder(itemData);
        }
        else if (itemData is DataflowItemDataTimeSeriesSmoothing)
        {
            result = new TimeSeriesSmoothingMetaBuilder(itemData);
        }
        else if (itemData is DataflowItemDataCorrelationAnalysis)
        {
            result = new CorrelationAnalysisMetaBuilder(itemData);
        }
        else if (itemData is DataflowItemDataContingencyTable)
        {
            result = new ContingencyTableMetaBuilder(itemData);
        }
        else if (itemData is DataflowItemDataPreAnalyticsTesting)
        {
            result = new PreAnalyticsTestingMetaBuilder(itemData);
        }
        else if (itemData is DataflowItemDataDecisionTree)
        {
            result = new DecisionTreeMetaBuilder(itemData);
        }
        else
        {
            result = null;
        }
        return result;
    }

    public abstract MetaObject AddOutbound(MetaObject meta);

    public MetaObject BuildDisplayMeta()
    {
        MetaObject val = new MetaObject(ItemData.Name);
        AddInbound(val);
        AddOutbound(val);
        return val;
    }

    public virtual MetaObject AddInbound(MetaObject meta)
    {
        // Wraps the meta built from the item's layout under the name "Input" and appends it to the
        // root's referenced list.
        MetaObject val = new MetaObject(MetaObjectBuilder.Build(ItemData.Layout.Meta, null), "Input");
        ((NamedObjectList<MetaBase<MetaElement>>)(object)meta.Referenced).Add((MetaBase<MetaElement>)(object)val);
        return meta;
    }
}
