/*
 * Writes a correlation matrix as an HTML table. ProcessModelInfo writes the heading and one header
 * cell per included layout field, and Process writes each matrix row. EndProcessTable must be
 * called before EndOfInput, because EndOfInput only closes the body and the document. AssignOutput
 * wraps the final HTML text in a new data object under the outbound metadata. It passes that
 * object to the parent, if there is one, through CallRaiseTaskCompleted.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow;
using System;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    class CorrelationModelInfoTransformationProcessor : Selmerel.DataTransfer.Dataflow.ModelInfoProcessorBase
    {
        private RScriptProcessor ParentProcessor;

        private readonly DataflowItemDataCorrelationAnalysis CorrelationMatrixView;

        public CorrelationModelInfoTransformationProcessor(DataflowRuntimeContext context, DataflowItemDataCorrelationAnalysis correlationMatrixModel, RScriptProcessor parentProcessor = null) 
            : base(context, correlationMatrixModel)
        {
            ParentProcessor = parentProcessor;
            CorrelationMatrixView = correlationMatrixModel;
            Context = context;
        }

        /// <summary>
        /// Writes the first i values of a record as one row. i is the number of columns to show:
        /// values past it are dropped, and i must not exceed the value count.
        /// </summary>
        public void Process(RecordObject task, int i)
        {
            ProcessInvoked = true;
         
            CheckRecordLimit();
            var processedTask = Processor.Process(task);
            var rowValues = processedTask.GetValues().ToArray();

            bool isRecordFiltered;
            processedTask = PreProcessing(processedTask, out isRecordFiltered);
            if (!isRecordFiltered)
                return;

            HTMLWriter.Write(modelInfoRenderer.TableRowStartTag());

            // Column 0 is written unchanged; every later column goes through RoundDecimals.
            for (int j = 0; j < i; j++)
            {
                var cellValue = rowValues[j].ToString();

                // conditions needed for a Correlation Matrix analysis
                if (j != 0)
                {
                    cellValue = RoundDecimals(cellValue);
                }

                HTMLWriter.Write(modelInfoRenderer.AddTableElement(cellValue.ToString()));
               
            }
            
            HTMLWriter.Write(modelInfoRenderer.TableRowEndTag());
        }

        /// <summary>
        /// Parses the text as a double and rounds it to two places, so "0.87654" becomes "0.88".
        /// NaN comes back as the text of NaN. Parsing and formatting use the current culture, and
        /// text that is not a number makes double.Parse throw.
        /// </summary>
        private string RoundDecimals(string value)
        {
            double fractValue = double.Parse(value);
            if (!Double.IsNaN(fractValue))
            {
                string roundValue = Math.Round(fractValue, 2).ToString();
                return roundValue;
            }

            return fractValue.ToString();
        }

        public void ProcessModelInfo(string type)
        {
            HTMLWriter.Write(modelInfoRenderer.InitializeSetColumnFields(type));

            // Excluded fields get no header cell, so the header count matches the included fields.
            foreach (RecordField field in CorrelationMatrixView.Layout.Fields)
            {
                if (field.IsIncluded)
                {
                    HTMLWriter.Write(modelInfoRenderer.SetColumnFields(field.Name));
                }
            }
        }

        public void EndProcessTable()
        {
            HTMLWriter.Write(modelInfoRenderer.EndTableTag());
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // No table end tag is written here, because EndProcessTable writes it.
            if (ProcessInvoked)
            {
                HTMLWriter.Write(modelInfoRenderer.EndBodyTag());
                HTMLWriter.Write(modelInfoRenderer.EndHTMLTag());
                HTMLWriter.Close();
                CorrelationMatrixView.TempFilePath = this.HTMLFileName;
            }
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        protected override void AssignOutput()
        {
            // Takes the cached object for the outbound metadata and builds a new data object from
            // its first referenced metadata. That data object later replaces reference 0.
            var outputMeta = CorrelationMatrixView.OutboundMeta;
            var outputReferenced = Context.GetFromCacheOrCreate(outputMeta);
            var outputKdiggerMeta = outputMeta.GetReferencedAt(0);
            var outputDataObject = new CDataObject(outputMeta.GetReferencedAt(0));

            // Puts the HTML text into value 0 of a new child built from the first child metadata,
            // and adds the child to the first child list. It then stores the data object as
            // reference 0 of the cached object.
            void AssignHtmlText()
            {
                var htmlTextChildMeta = outputKdiggerMeta.GetChildAt(0);

                var htmlTextChild = new CDataObject(htmlTextChildMeta);
                htmlTextChild.SetValue(0, HTMLText.ToString());

                outputDataObject.Children[0].Add(htmlTextChild);
                outputReferenced.SetReferenced(outputDataObject, 0);
            }

            AssignHtmlText();
            // Without a parent, the object is still built and stored, but no completion is raised.
            ParentProcessor?.CallRaiseTaskCompleted(outputReferenced);
        }

    }
}
