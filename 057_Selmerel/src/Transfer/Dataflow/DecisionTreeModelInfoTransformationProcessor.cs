/*
 * Builds the HTML report for a decision tree model: a summary block, textual blocks, and tables
 * read from delimited files, all written through the base class writer and renderer. The caller
 * chooses the order of the blocks. It opens layout with AddDiv or AddTags and closes it with
 * AddEndDiv or ProcessTextual's alignRight option. AddTable reads a file and writes a complete
 * titled table by itself. EndOfInput closes the body and document whether or not anything was
 * processed, then records the file path. AssignOutput hands the HTML text to the parent, if there
 * is one.
 */
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Core;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    class DecisionTreeModelInfoTransformationProcessor : Selmerel.DataTransfer.Dataflow.ModelInfoProcessorBase
    {
        private ISupportsMultiGraphs ParentProcessor;

        private readonly DataflowItemDataDecisionTree DTItemData;

        /// <summary>
        /// The parent has no default value here, but AssignOutput still allows it to be null.
        /// </summary>
        public DecisionTreeModelInfoTransformationProcessor(DataflowRuntimeContext context, DataflowItemDataDecisionTree DTItemData, ISupportsMultiGraphs parentProcessor)
            :base(context,DTItemData)
        {
            ParentProcessor = parentProcessor;
            this.DTItemData = DTItemData;
            Context = context;
        }

        /// <summary>
        /// Writes five line breaks, then opens a right-floating div that stays open until end-div
        /// markup is written.
        /// </summary>
        public void AddTags()
        {
            HTMLWriter.Write(modelInfoRenderer.AddBreakPoint());
            HTMLWriter.Write(modelInfoRenderer.AddBreakPoint());
            HTMLWriter.Write(modelInfoRenderer.AddBreakPoint());
            HTMLWriter.Write(modelInfoRenderer.AddBreakPoint());
            HTMLWriter.Write(modelInfoRenderer.AddBreakPoint());
            HTMLWriter.Write(modelInfoRenderer.AddDivFloatRight());
        }

        /// <summary>
        /// Writes one record as a textual block of rounded values. With alignRight, two div end
        /// tags follow it, closing layout opened earlier.
        /// </summary>
        public void ProcessTextual(RecordObject task, bool alignRight = false)
        {       
            ProcessInvoked = true;
            CheckRecordLimit();

            var processedTask = Processor.Process(task);
            var rowValues = processedTask.GetValues().ToArray();

            rowValues = DTItemData.RoundToDecimals(rowValues);

            bool isRecordFiltered;
            processedTask = PreProcessing(processedTask, out isRecordFiltered);
           
            // When PreProcessing reports false, the method returns before writing anything, so
            // alignRight's end tags are skipped too.
            if (!isRecordFiltered)
                return;

            HTMLWriter.Write(modelInfoRenderer.AddTextualInformationDT(rowValues));

            if (alignRight)
            {
                HTMLWriter.Write(modelInfoRenderer.AddEndDivs());
                HTMLWriter.Write(modelInfoRenderer.AddEndDivs());
            }
        }

        /// <summary>
        /// Writes one record as a table row of rounded values, with an empty cell for each null.
        /// ProcessTable calls it for every item it reads from a file.
        /// </summary>
        public void Process(RecordObject task)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var processedTask = Processor.Process(task);
            var rowValues = processedTask.GetValues().ToArray();

            rowValues = DTItemData.RoundToDecimals(rowValues);
            bool isRecordFiltered;
            processedTask = PreProcessing(processedTask, out isRecordFiltered);
            if (!isRecordFiltered)
                return;

            HTMLWriter.Write(modelInfoRenderer.TableRowStartTag());

            for (int i = 0; i < rowValues.Length; i++)
            {
                if (rowValues[i] == null)
                {
                    HTMLWriter.Write(modelInfoRenderer.AddTableEmptyCell());
                    continue;
                }

                HTMLWriter.Write(modelInfoRenderer.AddTableElement(rowValues[i].ToString()));
            }

            HTMLWriter.Write(modelInfoRenderer.TableRowEndTag());

        }

        /// <summary>
        /// Writes a whole table in one call: the title and header, every record of the file, then
        /// the end tag.
        /// </summary>
        public void AddTable(DelimitedLayout dLayout, string tableTitle, string filePath)
        {
            InitializeProcessTable(dLayout, tableTitle);
            ProcessTable(dLayout, filePath);
            EndProcessTable();
        }

        public void InitializeProcessTable(DelimitedLayout dLayout, string tableTitle)
        {
            HTMLWriter.Write(modelInfoRenderer.AddTitle(tableTitle));
            HTMLWriter.Write(modelInfoRenderer.StartTableTag());

            // Writes one header cell per included field, in layout order.
            foreach (BaseField field in dLayout.Fields)
            {
                if (field.IsIncluded)
                {
                    HTMLWriter.Write(modelInfoRenderer.SetColumnFields(field.Name));
                }
            }
        }

        /// <summary>
        /// Reads the delimited file with the given layout until the reader's Process returns null,
        /// writes each item as a row, then closes the reader.
        /// </summary>
        public void ProcessTable(DelimitedLayout DLayout, string filePath)
        {
            var reader = new DelimitedReader(DLayout, filePath, Context);

            reader.Open();
            var doLoop = true;
            // doLoop never changes, so the loop ends only through the null check.
            while (doLoop)
            {
                var currentItem = reader.Process();
                if (currentItem == null)
                {
                    break;
                }

                Process(currentItem);
            }

            reader.Close();
        }

        public void EndProcessTable()
        {
            HTMLWriter.Write(modelInfoRenderer.EndTableTag());
        }

        public void AddDiv()
        {
            HTMLWriter.Write(modelInfoRenderer.AddDivs());
        }

        public void AddEndDiv()
        {
            HTMLWriter.Write(modelInfoRenderer.AddEndDivs());
        }

        public void InitializeModelInfoSummary()
        {
            // Counts the predictors as the included fields that are not the dependent variable.
            // The summary receives this count along with the model's settings and its observation
            // count.
            var fields = DTItemData.Layout.Fields.Cast<BaseField>().Where(field => field.IsIncluded && !field.IsDependent);

            HTMLWriter.Write(modelInfoRenderer.InitializeSetColumnFields("Decision Tree"));
            HTMLWriter.Write(modelInfoRenderer.TextualInformationDT(
                DTItemData.DependentVariableName,
                DTItemData.AlgorithmType.ToString(),
                DTItemData.Criterion.ToString(),
                DTItemData.SplitterStrategy.ToString(),
                fields.Count(),
                DTItemData.NoOfObservations));
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // Runs without a ProcessInvoked check, so the document is closed even when there are
            // no records.
            HTMLWriter.Write(modelInfoRenderer.EndBodyTag());
            HTMLWriter.Write(modelInfoRenderer.EndHTMLTag());
            HTMLWriter.Close();
            DTItemData.TempFilePath = this.HTMLFileName;
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        public void InitializeModelInfoTab()
        {
            HTMLWriter.Write(modelInfoRenderer.InitializeSetColumnFields("Decision Tree"));
        }
        protected override void AssignOutput()
        {
            if (ParentProcessor != null)
            {
                ParentProcessor.OutboundMeta = DTItemData.OutboundMeta;
                ParentProcessor.Graphs?.Add(HTMLText.ToString());
            }
        }

        internal void AddNote()
        {
            HTMLWriter.Write(modelInfoRenderer.AddNote("Note: Precision, Recall and F1 scores are calculated based on weighted averages."));
        }
    }
}
