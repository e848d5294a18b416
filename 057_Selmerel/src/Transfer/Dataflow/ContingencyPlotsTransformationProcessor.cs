/*
 * Draws a contingency table as a tree-style plot by feeding each record to a PlotHandlerTree,
 * which writes into the base class HTML writer. Process is called once per record before
 * EndOfInput. EndOfInput asks the handler for its final output, closes the embedded data and the
 * render code, and stores the file path on the model. AssignOutput then gives the HTML text to the
 * optional parent.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    class ContingencyPlotsTransformationProcessor : PlotProcessorBase
    {
        private ISupportsMultiGraphs ParentProcessor;
        private readonly DataflowItemDataContingencyTable ContingencyTableView;

        public ContingencyPlotsTransformationProcessor(DataflowRuntimeContext context,
           DataflowItemDataContingencyTable contingencyTableModel, ISupportsMultiGraphs parentProcessor = null) : base(context, contingencyTableModel)
        {
            ParentProcessor = parentProcessor;
            ContingencyTableView = contingencyTableModel;
            Context = context;
            // The handler is fixed here, so every record in this processor goes through the tree
            // handler.
            plotHandler = new PlotHandlerTree();

        }

        public void Process(RecordObject task)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var processedTask = Processor.Process(task);
            var rowValues = processedTask.GetValues().ToArray();
            // The raw processor output is checked for nulls or infinities before filtering.
            CheckForNullsOrInfinity(rowValues);

            bool isRecordFiltered;
            processedTask = PreProcessing(processedTask, out isRecordFiltered);
            if (!isRecordFiltered)
                return;

            plotHandler.CheckCategoriesLimit(ContingencyTableView);
            // Values are read again after PreProcessing, so the handler receives the preprocessed
            // record rather than the raw one.
            rowValues = processedTask.GetValues().ToArray();
            plotHandler.AssignProperties(rowValues, ContingencyTableView, HTMLWriter);
            // Counts the records that were handed to the plot.
            plotProvider.plotPropertiesBase.DataSetCount++;
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {

            // Nothing is written or closed unless Process ran at least once.
            if (ProcessInvoked)
            {
                plotHandler.EndOfInputCalculation(ContingencyTableView, HTMLWriter);
                HTMLWriter.Write(plotProvider.StopEmbedData());
                HTMLWriter.Write(plotProvider.SetRestofOptions());
                HTMLWriter.Write(plotProvider.SetClosingRenderCode());
                HTMLWriter.Close();
                ContingencyTableView.TempFilePath = this.HTMLFileName;
            }
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        protected override void AssignOutput()
        {
            if (ParentProcessor != null)
            {
                ParentProcessor.OutboundMeta = ContingencyTableView.OutboundMeta;
                ParentProcessor.Graphs?.Add(HTMLText.ToString());
            }
        }
    }


}
