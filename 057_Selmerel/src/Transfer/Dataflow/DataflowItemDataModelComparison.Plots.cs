/*
 * Builds a tiled stacked-bar chart that compares models on the chosen metric and writes it to HTML
 * through the plot handler and provider. The constructor fixes the chart settings, and each
 * processed record becomes a [model, metric value, set label] triple passed to the handler.
 * EndOfInput finishes the chart script and closes the file, and AssignOutput always treats the
 * processor as its own parent. AssignOutput wraps the chart HTML in an output record and raises
 * task completion.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Visualization;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Dataflow;

namespace Selmerel.Transfer.Dataflow;

internal class ModelComparisonPlotsTransformationProcessor : PlotProcessorBase, ISupportsMultiGraphs
{
    ISupportsMultiGraphs ParentProcessor;
    readonly DataflowItemDataModelComparison ModelComparisonItemData;
    public ModelComparisonPlotsTransformationProcessor(DataflowRuntimeContext context,
        DataflowItemDataModelComparison modelComparisonItemData, ISupportsMultiGraphs parentProcessor = default)
        : base(context, modelComparisonItemData) { 
        // The parentProcessor argument is not used; the processor is always its own parent, so
        // AssignOutput always emits its own graph.
        ParentProcessor = this;
        ModelComparisonItemData = modelComparisonItemData;
        Context = context;
        // The plot properties must be StackedBarProperties, or these casts throw. DataIndex and
        // Tiled are set before the plot handler is created from them.
        ModelComparisonItemData.PlotProperties.Title = "";
        ((StackedBarProperties)ModelComparisonItemData.PlotProperties).DataIndex = 1;
        ((StackedBarProperties)ModelComparisonItemData.PlotProperties).Tiled = true;

        plotHandler = PlotHelper.CreateDistributionPlotHandler(ModelComparisonItemData.PlotProperties, HTMLWriter);
    }
    public override void Process(IDataflowTask task)
    {
        ProcessInvoked = true;
        ProcessRecord(task);
    }
    private void ProcessRecord(IDataflowTask task)
    {
        CheckRecordLimit();
        var output = Processor.Process((RecordObject)task.Mapped.Referenced[task.MapGroupIndex]);
        // Defaults are applied before the values are read, so the metric lookup sees filled
        // values.
        AssignDefaultValues(output);
        var outputValues = output.GetValues().ToArray();
        var index = GetMetricIndex(ModelComparisonItemData);
        // Reduces the record to three values. With RMSE chosen, a record [A, Train Set, 70, 0.9,
        // 1.2, …] becomes [A, 1.2, Train Set].
        outputValues = GetValuesForVisualization(outputValues, index);
        // The null and infinity check covers only the three chart values, and it runs before
        // PreProcessing decides whether to skip the record.
        CheckForNullsOrInfinity(outputValues);
        output = PreProcessing(output, out var shouldProcess);
        if (!shouldProcess) return;
        plotHandler.CheckCategoriesLimit(ModelComparisonItemData);
        plotHandler.AssignProperties(outputValues, ModelComparisonItemData, HTMLWriter);
        // Counts only records that reached the handler.
        plotProvider.plotPropertiesBase.DataSetCount++;
    }

    private object[] GetValuesForVisualization(object[] obj, int index)
    {
        var groupLabel = obj[1];
        var modelName = obj[0];
        var metricValue = obj[index];
        return new[] {modelName, metricValue, groupLabel};
    }

    private int GetMetricIndex(DataflowItemDataModelComparison itemData)
    {
        ((StackedBarProperties)itemData.PlotProperties).comparisonMetric = itemData.ComparisonMetric.ToString();
        if (itemData.ComparisonMetric == ComparisonMetric.R_Squared)
        {
            return 3;
        }
        if (itemData.ComparisonMetric == ComparisonMetric.RMSE)
        {
            return 4;
        }
        if (itemData.ComparisonMetric == ComparisonMetric.Mean_Absolute_Error)
        {
            return 5;
        }

        // Any metric other than the three above, such as MSE, reads position 6.
        return 6;
    }

    public List<string> Graphs { get; set; }
    public IMetaObject OutboundMeta { get; set; }
    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        // Skipped when no record was processed or when the call came from an end-of-input
        // notification; base.EndOfInput runs in every case.
        if (ProcessInvoked && InvokedByEOINotification == false)
            EoIDistributionPlot();

        base.EndOfInput(completedPrecedingActions, endOfInputComplete);
    }
    private void EoIDistributionPlot()
    {
        // Order matters: the handler's final calculation comes before the data block closes, and
        // dimensions, options and render code follow in that order.
        plotHandler.EndOfInputCalculation(ModelComparisonItemData, HTMLWriter);
        HTMLWriter.Write(plotProvider.StopEmbedData());
        plotHandler.SetDimensions(ModelComparisonItemData, HTMLWriter);
        HTMLWriter.Write(plotProvider.SetRestofOptions());
        HTMLWriter.Write(plotProvider.SetClosingRenderCode());
        HTMLWriter.Close();
        ModelComparisonItemData.TempFilePath = HTMLFileName;
    }
    protected override void AssignOutput()
    {
        if (ParentProcessor is { } nestedParent)
        {
            // A fresh list per call. With the parent always this processor, it ends up holding
            // just this chart's HTML, and AssignGraphs emits it.
            Graphs = new List<string>();
            nestedParent.OutboundMeta = ModelComparisonItemData.OutboundMeta;
            nestedParent.Graphs?.Add(HTMLText.ToString());
            AssignGraphs();
        }
    }

    public void AssignGraphs()
    {
        // Each graph string becomes one child record whose first value is the chart HTML.
        // Completion is raised once, after all are added.
        var outputReferenced = Context.GetFromCacheOrCreate(OutboundMeta);
        var outputMeta = OutboundMeta.GetReferencedAt(0);
        var outputDataObject = new CDataObject(OutboundMeta.GetReferencedAt(0));
        Graphs.ForEach(graph =>
        {
            void OnTextAvailable(string text)
            {
                var recordObj = new CDataObject(outputMeta.GetChildAt(0));
                recordObj.SetValue(0, text);
                outputDataObject.Children[0].Add(recordObj);
                outputReferenced.SetReferenced(outputDataObject);
            }

            OnTextAvailable(graph);
        });

        RaiseTaskCompleted(outputReferenced, false);
    }
}
