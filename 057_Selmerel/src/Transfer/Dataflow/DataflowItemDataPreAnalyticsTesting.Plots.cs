/*
 * Turns pre-analytics records into a chart written to HTML, and the current plot-properties type
 * selects how each record is passed on. Scatter plots write the record straight to the provider.
 * Box and histogram plots hand the values to the plot handler, and other types hand over the first
 * two values swapped. EndOfInput finishes and closes the chart only if some record was processed,
 * and AssignOutput passes the HTML to a parent when one was given.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Visualization;
using Selmerel.DataTransfer.Dataflow;

namespace Selmerel.Transfer.Dataflow;
internal class PreAnalyticsPlotsTransformationProcessor : PlotProcessorBase
{
    ISupportsMultiGraphs ParentProcessor;
    readonly DataflowItemDataPreAnalyticsTesting PreAnalyticsObject;
    public PreAnalyticsPlotsTransformationProcessor(DataflowRuntimeContext context,
        DataflowItemDataPreAnalyticsTesting preAnalyticsObject, ISupportsMultiGraphs parentProcessor = default)
        : base(context, preAnalyticsObject)
    {
        ParentProcessor = parentProcessor;
        PreAnalyticsObject = preAnalyticsObject;
        Context = context;
    }
    public void Process(RecordObject task)
    {
        // Set before PreProcessing can skip the record, so EndOfInput finishes the chart even if
        // every record is dropped.
        ProcessInvoked = true;
        CheckRecordLimit();
        var output = Processor.Process(task);
        AssignDefaultValues(output);
        var outputValues = output.GetValues().ToArray();
        // Checks the values taken before PreProcessing. Box, histogram and other plots also draw
        // from these values.
        CheckForNullsOrInfinity(outputValues);
        output = PreProcessing(output, out var shouldProcess);
        if (!shouldProcess) return;

        if (plotProvider.plotPropertiesBase is ScatterProperties)
        {
             // Scatter points use the values re-read after PreProcessing and are written as one
             // data record.
             outputValues = output.GetValues().ToArray();
            HTMLWriter.Write(plotProvider.GetSingleDataRecord(outputValues));
        }
        else if (plotProvider.plotPropertiesBase is BoxProperties)
        {
            // Box plots skip the category-limit check that histogram and other plot types run.
            plotHandler.AssignProperties(outputValues, PreAnalyticsObject, HTMLWriter);
        }
        else if (plotProvider.plotPropertiesBase is HistogramProperties)
        {
            plotHandler.CheckCategoriesLimit(PreAnalyticsObject);
            plotHandler.AssignProperties(outputValues, PreAnalyticsObject, HTMLWriter);
        }
        else
        {
            plotHandler.CheckCategoriesLimit(PreAnalyticsObject);
            // Other plot types get the first two values swapped, so [a, b] is passed as [b, a].
            plotHandler.AssignProperties(new[] { outputValues[1], outputValues[0] }, PreAnalyticsObject, HTMLWriter);
        }
        // Counts every record that passed PreProcessing, whatever the plot type.
        plotProvider.plotPropertiesBase.DataSetCount++;
    }
    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        if (ProcessInvoked)
        {   
            // The final calculation comes before the data block closes, then dimensions, options
            // and render code follow.
            plotHandler.EndOfInputCalculation(PreAnalyticsObject, HTMLWriter);
            HTMLWriter.Write(plotProvider.StopEmbedData());
            plotHandler.SetDimensions(PreAnalyticsObject, HTMLWriter);
            HTMLWriter.Write(plotProvider.SetRestofOptions());
            HTMLWriter.Write(plotProvider.SetClosingRenderCode());
            HTMLWriter.Close();
            PreAnalyticsObject.TempFilePath = HTMLFileName;
        }
        base.EndOfInput(completedPrecedingActions, endOfInputComplete);
    }
    protected override void AssignOutput()
    {
        if (ParentProcessor is { } nestedParent)
        {
            nestedParent.OutboundMeta = PreAnalyticsObject.OutboundMeta;
            nestedParent.Graphs?.Add(HTMLText.ToString());
        }
    }
}
