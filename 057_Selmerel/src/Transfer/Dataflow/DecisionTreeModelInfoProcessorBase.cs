/*
 * Shared HTML rendering for the decision tree model-info tabs. AddTable writes a title, opens a
 * table with headers from the layout's included fields, streams every record of a delimited file
 * through Process as a row, and closes the table. ProcessTextual instead writes a record as a
 * textual block, and AddTags, AddDiv and AddEndDiv emit layout markup around these blocks.
 * EndOfInput finishes the HTML document only once ProcessInvoked is set, then stores the HTML file
 * name on the model data.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal abstract class DecisionTreeModelInfoProcessorBase : ModelInfoProcessorBase
    {
        private readonly DataflowItemDataDecisionTree _dtItemData;
        protected DecisionTreeModelInfoProcessorBase(DataflowRuntimeContext context, DataflowItemDataDecisionTree dtItemData, Dictionary<string, string> outputFiles) : base(context, dtItemData)
        {
            _dtItemData= dtItemData;
            Context = context;
            OutputFiles = outputFiles;
        }
        
        /// <summary>
        /// Writes five line breaks and then a right-floated div; ProcessTextual with alignRight
        /// writes the matching end-div fragments.
        /// </summary>
        protected void AddTags()
        {
            HTMLWriter.Write(ModelInfoRenderer.AddBreakPoint());
            HTMLWriter.Write(ModelInfoRenderer.AddBreakPoint());
            HTMLWriter.Write(ModelInfoRenderer.AddBreakPoint());
            HTMLWriter.Write(ModelInfoRenderer.AddBreakPoint());
            HTMLWriter.Write(ModelInfoRenderer.AddBreakPoint());
            HTMLWriter.Write(ModelInfoRenderer.AddDivFloatRight());
        }

        /// <summary>
        /// Rounds the record's values and writes them as one textual block rather than a table row.
        /// With alignRight, two end-div fragments follow every record, so a file with two records
        /// writes four.
        /// </summary>
        protected void ProcessTextual(RecordObject processed, bool alignRight = false)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var items = processed.GetValues().ToArray();
            items = _dtItemData.RoundToDecimals(items);
            HTMLWriter.Write(ModelInfoRenderer.AddTextualInformationDT(items));

            if (alignRight)
            {
                HTMLWriter.Write(ModelInfoRenderer.AddEndDivs());
                HTMLWriter.Write(ModelInfoRenderer.AddEndDivs());
            }
        }

        /// <summary>
        /// Writes one row; values that are null after rounding become empty cells, and every other
        /// value becomes a plain text cell.
        /// </summary>
        void Process(RecordObject processed)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var items = processed.GetValues().ToArray();
            items = _dtItemData.RoundToDecimals(items);
            HTMLWriter.Write(ModelInfoRenderer.TableRowStartTag());
            
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] == null)
                {
                    HTMLWriter.Write(ModelInfoRenderer.AddTableEmptyCell());
                    continue;
                }

                HTMLWriter.Write(ModelInfoRenderer.AddTableElement(items[i].ToString()));
            }

            HTMLWriter.Write(ModelInfoRenderer.TableRowEndTag());
        }
        
        /// <summary>
        /// Order is title and headers, then rows, then the table end tag; ProcessTable opens and
        /// closes its own reader.
        /// </summary>
        protected void AddTable(DelimitedLayout dLayout, string tableTitle, string filePath)
        {
            InitializeProcessTable(dLayout, tableTitle);
            ProcessTable(dLayout, filePath);
            EndProcessTable();
        }

        private void InitializeProcessTable(DelimitedLayout dLayout, string tableTitle)
        {
            HTMLWriter.Write(ModelInfoRenderer.AddTitle(tableTitle));
            HTMLWriter.Write(ModelInfoRenderer.StartTableTag());

            foreach (BaseField field in dLayout.Fields)
            {
                if (field.IsIncluded)
                {
                    HTMLWriter.Write(ModelInfoRenderer.SetColumnFields(field.Name));
                }
            }
        }

        /// <summary>
        /// Reads until the reader returns null at end of file, so an empty file yields a table with
        /// headers only.
        /// </summary>
        private void ProcessTable(DelimitedLayout delimitedLayout, string filePath)
        { 
            var reader = new DelimitedReader(delimitedLayout, filePath, Context);
            reader.Open();

            while (true)
            {
                var processed = reader.Process();

                if (processed == null)
                {
                    break;
                }

                Process(processed);
            }

            reader.Close();
        }

        private void EndProcessTable()
        {
            HTMLWriter.Write(ModelInfoRenderer.EndTableTag());
        }
        
        protected void AddDiv()
        {
            HTMLWriter.Write(ModelInfoRenderer.AddDivs());
        }
        
        protected void AddEndDiv()
        {
            HTMLWriter.Write(ModelInfoRenderer.AddEndDivs());
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // If nothing set ProcessInvoked, the document is left open and TempFilePath is
            // unchanged.
            if (ProcessInvoked)
            {
                HTMLWriter.Write(ModelInfoRenderer.EndBodyTag());
                HTMLWriter.Write(ModelInfoRenderer.EndHTMLTag());
                HTMLWriter.Close();
                _dtItemData.TempFilePath = HTMLFileName;
            }

            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        /// <summary>
        /// The note text is a fixed English string rather than a localized message.
        /// </summary>
        internal void AddNote()
        {
            HTMLWriter.Write(ModelInfoRenderer.AddNote("Note: Precision, Recall and F1 scores are calculated based on weighted averages."));
        }
    }
}
