/*
 * Picks and runs the builder that describes an item's input and output columns as a MetaObject
 * tree. GetMetaBuilder selects a subclass from the item's preview type and concrete type.
 * BuildDisplayMeta, called on any builder, adds the Input object first and then lets the subclass
 * append its outbound objects, so Input always comes first in the referenced list.
 */
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

public abstract class MetaBuilderBase
{
    protected readonly DataflowItemDataMultiGroupTransformation ItemData;

    public abstract MetaObject AddOutbound(MetaObject meta);

    protected MetaBuilderBase(DataflowItemDataMultiGroupTransformation itemData)
    {
        ItemData = itemData;
    }

    public static MetaBuilderBase GetMetaBuilder(DataflowItemDataMultiGroupTransformation itemData)
    {
        var itemDataSupportingHtmlRendering = itemData as ISupportsHTMLRendering;
        // The visualization check runs before the type switch. Any item whose preview type is
        // Visualize or FillOutput therefore gets a VisualizationMetaBuilder, whatever its concrete
        // type. Items not implementing the interface give null here and fail the pattern.
        var isRequestingVisualizationMeta =
            itemDataSupportingHtmlRendering
                is {
                    previewType: StatsPreviewType.Visualize or StatsPreviewType.FillOutput
                };

        if (isRequestingVisualizationMeta)
        {
            return new VisualizationMetaBuilder(itemData);
        }

        // The first matching arm wins, and items of no listed type yield null, which callers must
        // handle.
        MetaBuilderBase builder = itemData switch
        {
            DataflowItemDataGeneralizedLinearModel glm => new GeneralizedLinearModelMetaBuilder(
                glm
            ),
            DataflowItemDataLinearRegression linearRegression => new LinearRegressionMetaBuilder(
                linearRegression
            ),
            DataflowItemDataTimeSeriesSmoothing ts => new TimeSeriesSmoothingMetaBuilder(ts),
            DataflowItemDataCorrelationAnalysis ca => new CorrelationAnalysisMetaBuilder(ca),
            DataflowItemDataContingencyTable ct => new ContingencyTableMetaBuilder(ct),
            DataflowItemDataPreAnalyticsTesting pat => new PreAnalyticsTestingMetaBuilder(pat),
            DataflowItemDataDecisionTree dt => new DecisionTreeMetaBuilder(dt),
            DataflowItemDataAutoML autoML => new AutoMLMetaBuilder(autoML),
            DataflowItemDataRScript rTransformation => new RTransformationMetaBuilder(
                rTransformation
            ),
            _ => null
        };

        return builder;
    }

    public MetaObject BuildDisplayMeta()
    {
        MetaObject meta = new(ItemData.Name);

        AddInbound(meta);
        AddOutbound(meta);

        return meta;
    }

    public virtual MetaObject AddInbound(MetaObject meta)
    {
        // The inbound columns come from the item's layout meta and are wrapped in an object named
        // Input.
        var input = MetaObjectBuilder.Build(ItemData.Layout.Meta, null, true);
        var inbound = new MetaObject(input, "Input");
        meta.Referenced.Add(inbound);
        return meta;
    }
}
