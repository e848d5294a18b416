/*
 * Plots actual values against fitted values for a linear regression as a scatter plot with a line,
 * using PlotHandlerScatter and the base class writer. The constructor resets the model's scatter
 * properties. Process writes each record's values and hands them to the handler. EndOfInput writes
 * the handler's final output, the options and the closing render code, then stores the file path.
 * AssignOutput passes the HTML text to the optional parent.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    class LinearRegressionPlotsTransformationProcessor : PlotProcessorBase
    {
        private ISupportsMultiGraphs ParentProcessor;
        private readonly DataflowItemDataLinearRegression LinearRegressionView;

        /// <summary>
        /// The model's plot properties, viewed as scatter-with-line. The cast in the constructor
        /// throws if they are of another type.
        /// </summary>
        public ScatterWithLineProperties ScatterLineProperties;

        public LinearRegressionPlotsTransformationProcessor(DataflowRuntimeContext context,
            DataflowItemDataLinearRegression linearRegressionModel, ISupportsMultiGraphs parentProcessor = null) : base(context, linearRegressionModel)
        {
            ParentProcessor = parentProcessor;
            LinearRegressionView = linearRegressionModel;
            Context = context;
            plotHandler = new PlotHandlerScatter();
            ScatterLineProperties = (ScatterWithLineProperties)linearRegressionModel.PlotProperties;
            // These settings change the shared model's properties. The first column becomes the x
            // axis, the title is blank, the axis labels are fixed, and "Data" is the only
            // category.
            ScatterLineProperties.XAxisIndex = 0;
            ScatterLineProperties.Title="";
            ScatterLineProperties.XAxisLabel="Actual Values";
            ScatterLineProperties.YAxisLabel="Fitted Values";
            ScatterLineProperties.CategoriesData.Clear();
            ScatterLineProperties.CategoriesData.Add("Data");
        }
               
        public void Process(RecordObject task)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var processedTask = Processor.Process(task);
            var rowValues = processedTask.GetValues().ToArray();
            // Raw values are checked before filtering; the values after PreProcessing are read
            // again below.
            CheckForNullsOrInfinity(rowValues);

            bool isRecordFiltered;

            processedTask = PreProcessing(processedTask, out isRecordFiltered);
            if (!isRecordFiltered)
                return;

            rowValues = processedTask.GetValues().ToArray();

            // The processed record values are written, matching the values the handler
            // receives.
            HTMLWriter.Write(plotProvider.GetSingleDataRecord(processedTask.Values));
            plotHandler.AssignProperties(rowValues, LinearRegressionView, HTMLWriter);
            plotProvider.plotPropertiesBase.DataSetCount++;
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // Output is closed only if at least one record reached Process.
            if (ProcessInvoked)
            {
                plotHandler.EndOfInputCalculation(LinearRegressionView, HTMLWriter);
                HTMLWriter.Write(plotProvider.SetRestofOptions());
                HTMLWriter.Write(plotProvider.SetClosingRenderCode());
                HTMLWriter.Close();
                LinearRegressionView.TempFilePath = HTMLFileName;
            }
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        protected override void AssignOutput()
        {
            if (ParentProcessor != null)
            {
                ParentProcessor.OutboundMeta = LinearRegressionView.OutboundMeta;
                ParentProcessor.Graphs?.Add(HTMLText.ToString());
            }
        }
    }
}
