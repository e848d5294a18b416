/*
 * Renders either a decision tree's confusion matrix as a heat map or an image-file decision tree
 * as a reference to a PNG, through the base class writer. Process feeds records to the heat map
 * handler. InvokeProcessor marks the processor as used without any records, so EndOfInput still
 * writes output. EndOfInput picks the image path or the heat map path by plot type, then closes
 * the render code and stores the file path. AssignOutput passes the HTML text to the optional
 * parent.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    class DecisionTreeConfusionMatrixTransformationProcessor : PlotProcessorBase
    {
        private ISupportsMultiGraphs ParentProcessor;
        private readonly DataflowItemDataDecisionTree ConfusionMatrixView;

        public DecisionTreeConfusionMatrixTransformationProcessor(DataflowRuntimeContext context,
            DataflowItemDataDecisionTree confusionMatrixModel, ISupportsMultiGraphs parentProcessor = null) : base(context, confusionMatrixModel)
        {
            ParentProcessor = parentProcessor;
            ConfusionMatrixView = confusionMatrixModel;
            Context = context;
            // Flags the shared plot properties as a decision tree and clears their title before
            // any record arrives.
            plotProvider.plotPropertiesBase.IsDecisionTree = true;
            plotHandler = new PlotHandlerHeatMap();
            plotProvider.plotPropertiesBase.Title = string.Empty;
        }

        public void Process(RecordObject task)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var processedTask = Processor.Process(task);
            var rowValues = processedTask.GetValues().ToArray();
            CheckForNullsOrInfinity(rowValues);

            bool isRecordFiltered;
            processedTask = PreProcessing(processedTask, out isRecordFiltered);
            if (!isRecordFiltered)
                return;

            plotHandler.CheckCategoriesLimit(ConfusionMatrixView);
            rowValues = processedTask.GetValues().ToArray();
            plotHandler.AssignProperties(rowValues, ConfusionMatrixView, HTMLWriter);
            plotProvider.plotPropertiesBase.DataSetCount++;
        }

        /// <summary>
        /// Sets ProcessInvoked on its own, so EndOfInput produces output even when no record went
        /// through Process, as in the image case.
        /// </summary>
        public void InvokeProcessor()
        {
            ProcessInvoked = true;
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {

            if (ProcessInvoked)
            {
                // For an image-file tree only the PNG path is set. No handler calculation, data or
                // axes are written, only the closing render code below.
                if (ConfusionMatrixView.PlotProperties.plotType == Selmerel.Visualization.PlotType.ImageFileDecisionTree)
                {
                    plotProvider.plotPropertiesBase.PngPath = ConfusionMatrixView.TreePngPath;
                }
                else
                {
                    plotHandler.EndOfInputCalculation(ConfusionMatrixView, HTMLWriter);
                    HTMLWriter.Write(plotProvider.StopEmbedData());
                    // Both axes use LastColumnValues, so the matrix is square, with the same
                    // labels on each side.
                    HTMLWriter.Write(plotProvider.SetXValues(GetXColumnNames()));
                    HTMLWriter.Write(plotProvider.SetYValues(GetYColumnNames()));
                    HTMLWriter.Write(plotProvider.SetRestofOptions());
                }

                HTMLWriter.Write(plotProvider.SetClosingRenderCode());
                HTMLWriter.Close();
                ConfusionMatrixView.TempFilePath = HTMLFileName;
            }

            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }


        protected override void AssignOutput()
        {
            if (ParentProcessor != null)
            {
                ParentProcessor.OutboundMeta = ConfusionMatrixView.OutboundMeta;
                ParentProcessor.Graphs?.Add(HTMLText.ToString());
            }
        }

        /// <summary>
        /// Each call returns a new array built from LastColumnValues.
        /// </summary>
        private string[] GetXColumnNames()
        {
            return ConfusionMatrixView.LastColumnValues.ToArray();
        }

        private string[] GetYColumnNames()
        {
            return ConfusionMatrixView.LastColumnValues.ToArray();
        }
    }
}
