/*
 * Draws a correlation matrix as a heat map using PlotHandlerHeatMap and the base class writer. The
 * constructor clears the model's plot title, and Process hands each record to the handler.
 * EndOfInput finishes the handler and writes both axes from the included layout field names. It
 * then closes the render code and stores the file path. AssignOutput builds the same wrapped data
 * object as the tabular correlation output and raises task completion on the parent, if there is
 * one.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    class CorrelationPlotsTransformationProcessor : PlotProcessorBase
    {
        private RScriptProcessor ParentProcessor;
        private readonly DataflowItemDataCorrelationAnalysis CorrelationMatrixView;

        public CorrelationPlotsTransformationProcessor(DataflowRuntimeContext context,
            DataflowItemDataCorrelationAnalysis correlationMatrixModel, RScriptProcessor parentProcessor = null) : base(context, correlationMatrixModel)
        {
            ParentProcessor = parentProcessor;
            CorrelationMatrixView = correlationMatrixModel;
            Context = context;
            // The title is cleared on the shared model's plot properties, so any other user of
            // that model sees the change.
            CorrelationMatrixView.PlotProperties.Title = "";
            plotHandler = new PlotHandlerHeatMap();
        }

        public void Process(RecordObject task)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var processedTask = Processor.Process(task);
            var rowValues = processedTask.GetValues().ToArray();
            // Raw values are checked before filtering; the handler later gets the values re-read
            // after PreProcessing.
            CheckForNullsOrInfinity(rowValues);

            bool isRecordFiltered;
            processedTask = PreProcessing(processedTask, out isRecordFiltered);
           
            // Records for which PreProcessing reports false skip the handler and are not counted
            // in DataSetCount.
            if (!isRecordFiltered)
                return;

            plotHandler.CheckCategoriesLimit(CorrelationMatrixView);
            rowValues = processedTask.GetValues().ToArray();
            plotHandler.AssignProperties(rowValues, CorrelationMatrixView, HTMLWriter);
           plotProvider.plotPropertiesBase.DataSetCount++;
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if (ProcessInvoked)
            {
                plotHandler.EndOfInputCalculation(CorrelationMatrixView, HTMLWriter);
                HTMLWriter.Write(plotProvider.StopEmbedData());
                // The same name list feeds both axes, which gives a square grid with one row and
                // one column per included field.
                HTMLWriter.Write(plotProvider.SetXValues(GetColumnNames()));
                HTMLWriter.Write(plotProvider.SetYValues(GetColumnNames()));
                HTMLWriter.Write(plotProvider.SetRestofOptions());
                HTMLWriter.Write(plotProvider.SetClosingRenderCode());
                HTMLWriter.Close();
                CorrelationMatrixView.TempFilePath = this.HTMLFileName;
            }
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        protected override void AssignOutput()
        {

            // Gets the cached object for the outbound metadata and builds a new data object from
            // its first referenced metadata.
            var outputMeta = CorrelationMatrixView.OutboundMeta;
            var outputReferenced = Context.GetFromCacheOrCreate(outputMeta);
            var outputKdiggerMeta = outputMeta.GetReferencedAt(0);
            var outputDataObject = new CDataObject(outputMeta.GetReferencedAt(0));

            // Stores the HTML text in a child built from the first child metadata and adds it to
            // the first child list. It then sets the data object as reference 0.
            void AssignHtmlText()
            {
                var htmlTextChildMeta = outputKdiggerMeta.GetChildAt(0);

                var htmlTextChild = new CDataObject(htmlTextChildMeta);
                htmlTextChild.SetValue(0, HTMLText.ToString());

                outputDataObject.Children[0].Add(htmlTextChild);
                outputReferenced.SetReferenced(outputDataObject, 0);
            }

            AssignHtmlText();
            ParentProcessor?.CallRaiseTaskCompleted(outputReferenced);
        }

        /// <summary>
        /// Collects the names of included fields in layout order; for example, A included, B
        /// excluded and C included give ["A", "C"]. The array is sized from Fields, but the loop
        /// runs to GetAllFields().Count and reads names through GetElementAt. The two field views
        /// must therefore line up index for index.
        /// </summary>
        private string[] GetColumnNames()
        {
            string[] arrColumnNames = new string[CorrelationMatrixView.Layout.Fields.ToArray().Where(x => x.IsIncluded).Count()];
            int stringIndex = 0;

            for (int i = 0; i < CorrelationMatrixView.Layout.GetAllFields().Count; i++)
            {
                if (CorrelationMatrixView.Layout.Fields[i].IsIncluded)
                {
                    arrColumnNames[stringIndex] = CorrelationMatrixView.Layout.GetElementAt(i).Name;
                    stringIndex++;
                }
            }

            return arrColumnNames;
        }
    }
}
