/*
 * Renders a contingency table as HTML rows through the base class writer and renderer. The caller
 * writes the heading with InitializeModelInfo and the opening table tag with
 * InitializeContingencyTable, then passes each record to Process with its row index, which decides
 * which cells are bold. EndOfInput closes the table, body and document only if Process ran, then
 * records the file path on the shared model. AssignOutput hands the HTML text and the outbound
 * metadata to the optional parent.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    class ContingencyModelInfoTransformationProcessor : Selmerel.DataTransfer.Dataflow.ModelInfoProcessorBase
    {
        /// <summary>
        /// Optional receiver of the finished HTML; when null, AssignOutput does nothing.
        /// </summary>
        private ISupportsMultiGraphs ParentProcessor;

        private readonly DataflowItemDataContingencyTable ContingencyTableModel;

        public ContingencyModelInfoTransformationProcessor(DataflowRuntimeContext context, DataflowItemDataContingencyTable contingencyTableModel, ISupportsMultiGraphs parentProcessor = null)
            : base(context,contingencyTableModel)
        {
            ParentProcessor = parentProcessor;
            ContingencyTableModel = contingencyTableModel;
            Context = context;
        }

        /// <summary>
        /// Writes one table row. i is the row's position, and only rows 0 and 1 get header styling.
        /// headerIsBold is a local, so the styling state restarts for every row.
        /// </summary>
        public void Process(RecordObject task, int i)
        {
            ProcessInvoked = true;
            bool headerIsBold = false;

            CheckRecordLimit();

            var processedTask = Processor.Process(task);
            var rowValues = processedTask.GetValues().ToArray();
            // The model rounds the values before any cell is written, so the HTML shows the
            // rounded text.
            rowValues = ContingencyTableModel.RoundToDecimals(rowValues);
            bool isRecordFiltered;

            processedTask = PreProcessing(processedTask, out isRecordFiltered);
            // When PreProcessing reports false, no row markup is written at all.
            if (!isRecordFiltered)
                return;

            HTMLWriter.Write(modelInfoRenderer.TableRowStartTag());

            for (int j = 0; j < rowValues.Length; j++)
            {
                // A null value becomes an empty cell. On row 1 it also ends bold styling for the
                // rest of that row.
                if (rowValues[j] == null)
                {
                    HTMLWriter.Write(modelInfoRenderer.AddTableEmptyCell());

                    if (i == 1)
                    {
                        headerIsBold = true;
                    }

                    continue;
                }

                // On row 0 only the first non-null value is bold. On row 1, values are bold until
                // the first null. Example: row 1 [a, b, null, c] gives bold a, bold b, an empty
                // cell, then plain c. Row 0 [null, a, b] gives an empty cell, bold a, then plain
                // b. All other rows are plain.
                if (i == 0 && !headerIsBold)
                {
                    HTMLWriter.Write(modelInfoRenderer.AddTableElementBold(rowValues[j].ToString()));
                    headerIsBold = true;
                }
                else if (i == 1 && !headerIsBold)
                {
                    HTMLWriter.Write(modelInfoRenderer.AddTableElementBold(rowValues[j].ToString()));
                }
                else
                {
                    HTMLWriter.Write(modelInfoRenderer.AddTableElement(rowValues[j].ToString()));
                }
            }

            HTMLWriter.Write(modelInfoRenderer.TableRowEndTag());
        }

        public void InitializeModelInfo()
        {
            HTMLWriter.Write(modelInfoRenderer.InitializeSetColumnFields("Contingency"));
        }

        public void InitializeContingencyTable(DelimitedLayout DLayout)
        {
            HTMLWriter.Write(modelInfoRenderer.StartTableTag());
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // The closing tags depend on ProcessInvoked, so a run without rows leaves the writer
            // open and TempFilePath unset.
            if (ProcessInvoked)
            {
                HTMLWriter.Write(modelInfoRenderer.EndTableTag());
                HTMLWriter.Write(modelInfoRenderer.EndBodyTag());
                HTMLWriter.Write(modelInfoRenderer.EndHTMLTag());
                HTMLWriter.Close();
                ContingencyTableModel.TempFilePath = this.HTMLFileName;
            }
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }
        protected override void AssignOutput()
        {
            if (ParentProcessor != null)
            {
                ParentProcessor.OutboundMeta = ContingencyTableModel.OutboundMeta;
                ParentProcessor.Graphs?.Add(HTMLText.ToString());
            }
        }


    }
}
