/*
 * Finishes a distribution plot whose handler PlotHelper picks from the model's plot properties.
 * The constructor also sets RecordIndexes from the plot type. EndOfInput writes the handler's
 * final output, the dimensions, the options and the closing render code. It does so only when
 * processing ran and the call did not come from an end-of-input notification. The finished file
 * path is stored on the model.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    class DistributionPlotsTransformationProcessor : PlotProcessorBase
    {
        private ISupportsMultiGraphs ParentProcessor;
        private readonly DataflowItemDataDistributionPlots DistributionPlotsModel;

        public DistributionPlotsTransformationProcessor(DataflowRuntimeContext context,
           DataflowItemDataDistributionPlots distributionPlotsModel, ISupportsMultiGraphs parentProcessor = null) : base(context, distributionPlotsModel)
        {
            ParentProcessor = parentProcessor;
            DistributionPlotsModel = distributionPlotsModel;
            Context = context;
            // The handler is chosen from the plot properties, so its kind follows plotType.
            plotHandler = PlotHelper.CreateDistributionPlotHandler(distributionPlotsModel.PlotProperties, HTMLWriter);
            RecordIndexes = GetRecordIndexes();
        }

        /// <summary>
        /// Returns the single data column for histogram, heat map and symmetry plots. Bar plots get
        /// it only with Density aggregation; for example, a Bar plot with another aggregate yields
        /// an empty array, as does any other plot type. The casts assume that plotType matches the
        /// concrete type of the properties.
        /// </summary>
        private int[] GetRecordIndexes()
        {
            var recordIndexes = new List<int>();

            switch (DistributionPlotsModel.PlotProperties.plotType)
            {
                case PlotType.Histogram:
                case PlotType.HeatMap:
                    recordIndexes.Add(((HistogramProperties)DistributionPlotsModel.PlotProperties).DataIndex);
                    break;

                case PlotType.Symmetry:
                    recordIndexes.Add(((SymmetryProperties)DistributionPlotsModel.PlotProperties).DataIndex);
                    break;

                case PlotType.Bar:
                    if (((BarProperties)DistributionPlotsModel.PlotProperties).AggregateType == AggregateType.Density)
                        recordIndexes.Add(((BarProperties)DistributionPlotsModel.PlotProperties).DataIndex);

                    break;
            }

            return recordIndexes.ToArray();
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // Skips the closing output when nothing was processed and also when EndOfInput arrives
            // through a notification.
            if (ProcessInvoked && !InvokedByEOINotification)
            {
                EoIDistributionPlot();
            }

            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        private void EoIDistributionPlot()
        {
            plotHandler.EndOfInputCalculation(DistributionPlotsModel, HTMLWriter);
            HTMLWriter.Write(plotProvider.StopEmbedData());
            // Dimensions are written after the embedded data is closed and before the remaining
            // options.
            plotHandler.SetDimensions(DistributionPlotsModel, HTMLWriter);
            HTMLWriter.Write(plotProvider.SetRestofOptions());
            HTMLWriter.Write(plotProvider.SetClosingRenderCode());
            HTMLWriter.Close();
            DistributionPlotsModel.TempFilePath = this.HTMLFileName;
        }
    }
}
