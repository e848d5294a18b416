/*
 * Defines a blocking model comparison item that renders as a horizontal, tiled stacked-bar chart.
 * It can also produce a model-info summary. CreateProcessor chooses between a plotting processor
 * and a model-info processor based on the preview type. On rename, the inbound meta is rebuilt
 * under the new name, and field expressions that reference the old name are rewritten.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("ModelComparison")]
public class DataflowItemDataModelComparison : DataflowItemDataVisualization, ISupportsScope, ISupportsModelInfo,
    ISupportsHTMLRendering
{
    public ComparisonMetric ComparisonMetric;
    public List<string> ComparisonData = [];
    public int ComparisonMetricIndex;
    public string defaultModel = string.Empty;
    public string DependentVariables = string.Empty;
    public int NumberOfModels;
    public int NumberOfObservations;
    public string Title = string.Empty;


    public ModelInfoType ModelType { get; set; } = ModelInfoType.ModelComparison;
    public string[] ModelInfoTabs { get; set; } = ["Summary"];

    /// <summary>
    /// The cast below relies on PlotProperties having just been set to StackedBarProperties.
    /// </summary>
    public DataflowItemDataModelComparison()
    {
        PlotProperties = new StackedBarProperties();
        PlotProperties.plotType = PlotType.StackedBar;
        PlotProperties.Title = "";
        var prop = (StackedBarProperties)PlotProperties;
        prop.IsModelComparison = true;
        prop.HorizontalBars = true;
        prop.AggregateType = AggregateType.None;
        prop.DataIndex = 2;
        prop.Tiled = true;
    }

    public override bool SupportsTreeLayout => false;
    public override bool IsBlocking => true;

    /// <summary>
    /// The inbound meta is recreated because it is keyed by Name, which has just changed.
    /// </summary>
    protected override void OnRenamed(string oldName, string newName)
    {
        base.OnRenamed(oldName, newName);

        _InboundMeta = new(Name);
        AddInboundObjects(_InboundMeta);

        // Only fields with a non-blank expression are rewritten, replacing paths under oldName
        // with newName.
        foreach (var field in Layout.Fields.Cast<BaseField>().Where(field => !string.IsNullOrWhiteSpace(field.Expression)))
        {
            field.Expression = RenameExpressionPaths(field.Expression, oldName, newName);
        }
    }

    private void AddInboundObjects(MetaObject meta)
    {
        BuildMeta(meta);
    }

    /// <summary>
    /// Wraps the layout meta in a referenced object named after the plot type, for example
    /// "StackedBar".
    /// </summary>
    private void BuildMeta(MetaObject meta)
    {
        var metaObject = MetaObjectBuilder.Build(Layout.Meta, null, true);
        var obj = new MetaObject(metaObject, PlotProperties.plotType.ToString());
        meta.Referenced.Add(obj);
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        // Output and Visualize previews get the plot processor. Every other preview type gets the
        // model-info processor.
        if (previewType == StatsPreviewType.Output || previewType == StatsPreviewType.Visualize)
        {
            return new ModelComparisonPlotsProcessor(context, this, Layout.Meta, null);
        }

        return new ModelComparisonModelInfoProcessor(context, this);
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        // Returns early when the base verification has recorded messages. No checks of its own
        // follow.
        if (verifier.Messages.ContainsKey(Name))
        {
            var messages = verifier.Messages[Name].Count;
            if (messages > 0)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Resets the data index to 2, the same value the constructor sets.
    /// </summary>
    public void SetDataField()
    {
        (PlotProperties as ISupportsDataField).DataIndex = 2;
    }
}
