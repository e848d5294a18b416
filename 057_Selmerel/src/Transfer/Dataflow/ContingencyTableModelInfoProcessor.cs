/*
 * Renders a contingency table into the model-info HTML page. Render builds a generic column
 * layout, opens the table, and streams each record of the file stored under the "OCT" key through
 * Process. Process writes one HTML row per record and bolds header-like cells according to the
 * row's position. EndOfInput closes the table, body and document only when at least one row was
 * written. It then hands the HTML file name back to the model data as its temporary file path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal class ContingencyTableModelInfoProcessor : ModelInfoProcessorBase
    {
        /// <summary>
        /// Model data passed to the base class. It supplies the layout and value rounding, and it
        /// receives the finished HTML path.
        /// </summary>
        private readonly DataflowItemDataContingencyTable _contingencyTableModel;
        /// <summary>
        /// Extra values that widen the reader layout beyond the included fields; only their count
        /// is used here.
        /// </summary>
        private readonly List<string> _lastColumnValues;

        public ContingencyTableModelInfoProcessor(DataflowRuntimeContext context, DataflowItemDataContingencyTable contingencyTableModel, Dictionary<string, string> outputFiles, List<string> lastColumnValues) : base(context, contingencyTableModel)
        {
            _contingencyTableModel = contingencyTableModel;
            OutputFiles = outputFiles;
            Context = context;
            _lastColumnValues = lastColumnValues;
        }

        /// <summary>
        /// Writes one table row for the record at zero-based position i. Row 0 bolds only its first
        /// non-null value, row 1 bolds every value up to its first null, and later rows are plain.
        /// Example: row 1 [a, b, null, c] gives bold a, bold b, an empty cell, then plain c; row 0
        /// [null, x, y] gives an empty cell, bold x, then plain y.
        /// </summary>
        private void Process(RecordObject processed, int i)
        {
            ProcessInvoked = true;
            // Once set, no later non-null cell in this row is written bold.
            var isEmpty = false;
            
            CheckRecordLimit();
            var items = processed.GetValues().ToArray();
            items = _contingencyTableModel.RoundToDecimals(items);
            
            HTMLWriter.Write(ModelInfoRenderer.TableRowStartTag());

            for (int j = 0; j < items.Length; j++)
            {
                if (items[j] == null)
                {
                    HTMLWriter.Write(ModelInfoRenderer.AddTableEmptyCell());
                    // In row 1 a null cell ends the run of bold cells; in row 0 a null leaves
                    // bolding pending for the next value.
                    if (i == 1)
                    {
                        isEmpty = true;
                    }
                    
                    continue;
                }

                if (i == 0 && !isEmpty)
                {
                    HTMLWriter.Write(ModelInfoRenderer.AddTableElementBold(items[j].ToString()));
                    isEmpty = true;
                    continue;
                }

                if (i == 1 && !isEmpty)
                {
                    HTMLWriter.Write(ModelInfoRenderer.AddTableElementBold(items[j].ToString()));
                    continue;
                }

                HTMLWriter.Write(ModelInfoRenderer.AddTableElement(items[j].ToString()));
            }

            HTMLWriter.Write(ModelInfoRenderer.TableRowEndTag());
        }

        protected override void Render()
        {
            RenderContingencyTable();
        }

        public override void InitializeModelInfo()
        {
            HTMLWriter.Write(ModelInfoRenderer.InitializeSetColumnFields("Contingency"));
        }

        private void InitializeContingencyTable()
        {
            HTMLWriter.Write(ModelInfoRenderer.StartTableTag());
        }

        private void RenderContingencyTable()
        {
            var delimitedLayout = GetOutputLayoutHeadersForModelInfo(_contingencyTableModel.Layout);
            InitializeContingencyTable();
            ProcessContingencyTable(delimitedLayout);
        }

        private DelimitedLayout GetOutputLayoutHeadersForModelInfo(BaseLayout layout)
        {
            var delimitedLayout = new DelimitedLayout();

            // Column count is the included fields plus one per extra value, so 3 included fields
            // and 2 extra values give X0 to X4. The generated names do not matter because Process
            // takes the values positionally.
            var count = layout.Fields.Cast<BaseField>().Where(x => x.IsIncluded).Count();
            for (int i = 0; i < count + _lastColumnValues.Count; i++)
            {
                delimitedLayout.AddField("X" + i);
            }
            
            return delimitedLayout;
        }

        private void ProcessContingencyTable(DelimitedLayout delimitedLayout)
        {
            // Row counter passed to Process so the first two rows can be styled differently from
            // the rest.
            int i = 0;
                var reader = new DelimitedReader(delimitedLayout, OutputFiles["OCT"], Context);
                reader.Open();

                while (true)
                {
                    var processed = reader.Process();

                    if (processed == null)
                    {
                        break;
                    }

                    Process(processed, i);
                    i++;
                }

                reader.Close();
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // If no row was written, no closing tags are emitted and TempFilePath is left
            // unchanged.
            if (ProcessInvoked)
            {
                HTMLWriter.Write(ModelInfoRenderer.EndTableTag());
                HTMLWriter.Write(ModelInfoRenderer.EndBodyTag());
                HTMLWriter.Write(ModelInfoRenderer.EndHTMLTag());
                HTMLWriter.Close();
                _contingencyTableModel.TempFilePath = HTMLFileName;
            }

            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }
    }
}
