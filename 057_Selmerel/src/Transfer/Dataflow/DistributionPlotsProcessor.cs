/*
 * Produces histogram, probability, symmetry and bar distribution plots. At construction the
 * handler is created by PlotHelper from the plot properties and HTMLWriter, and RecordIndexes is
 * set from the plot type. At end of input the HTML is finished only when ProcessInvoked is set and
 * InvokedByEOINotification is not. In that case the handler's calculation, the end of embedded
 * data, dimensions, options and closing code are written in turn, and the file path is stored on
 * the model.
 */
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Dataflow Processor of Distribution plots.
    /// </summary>
    internal class DistributionPlotsProcessor
        : PlotProcessorBase
    {
        protected readonly DataflowItemDataDistributionPlots DistributionPlotsModel;
        /// <summary>
        /// An optional parent that supports several graphs; it is null when not supplied.
        /// </summary>
        ISupportsMultiGraphs ParentProcessor;
       
        public DistributionPlotsProcessor(DataflowRuntimeContext context, DataflowItemDataDistributionPlots distributionPlotsModel, IMetaObject outputLayoutMeta, ISupportsMultiGraphs parentProcessor = null) : base(context, distributionPlotsModel, outputLayoutMeta)
        {
            ParentProcessor = parentProcessor;
            DistributionPlotsModel = distributionPlotsModel;
            Context = context;
            plotHandler = PlotHelper.CreateDistributionPlotHandler(distributionPlotsModel.PlotProperties, HTMLWriter);
            RecordIndexes = GetRecordIndexes();
        }

        /// <summary>
        /// Histogram and Probability use HistogramProperties.DataIndex, and Symmetry uses its own
        /// DataIndex. Bar adds its DataIndex only for the Frequency aggregate, so a Bar with
        /// another aggregate, or any other plot type, gives an empty array.
        /// </summary>
        private int[] GetRecordIndexes()
        {
            List<int> indexes = [];

            switch (DistributionPlotsModel.PlotProperties.plotType)
            {
                case PlotType.Histogram:
                case PlotType.Probability:
                    indexes.Add(((HistogramProperties)DistributionPlotsModel.PlotProperties).DataIndex);
                    break;
                case PlotType.Symmetry:
                    indexes.Add(((SymmetryProperties)DistributionPlotsModel.PlotProperties).DataIndex);
                    break;
                case PlotType.Bar:
                    if (((BarProperties)DistributionPlotsModel.PlotProperties).AggregateType == AggregateType.Frequency)
                    {
                        indexes.Add(((BarProperties)DistributionPlotsModel.PlotProperties).DataIndex);
                    }
                    break;
                default:
                    break;
            }
            return indexes.ToArray();
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // Both conditions must hold; when either fails, only the base end-of-input handling
            // runs.
            if (ProcessInvoked && !InvokedByEOINotification)
            {
                EoIDistributionPlot();
            }
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        private void EoIDistributionPlot()
        {
            // The calculation must come before StopEmbedData, and the closing code must come
            // before Close.
            plotHandler.EndOfInputCalculation(DistributionPlotsModel, HTMLWriter);
            HTMLWriter.Write(plotProvider.StopEmbedData());
            plotHandler.SetDimensions(DistributionPlotsModel, HTMLWriter);
            HTMLWriter.Write(plotProvider.SetRestofOptions());
            HTMLWriter.Write(plotProvider.SetClosingRenderCode());
            HTMLWriter.Close();
            DistributionPlotsModel.TempFilePath = HTMLFileName;
        }
    }
}
