/*
 * Shared base for the pre-analytics test reports. The constructor stores the item data and the map
 * of output file paths. Derived classes write one table with InitializeProcessTable, ProcessRow
 * and EndProcessTable. EndOfInput then closes the HTML document and records its file name on the
 * item data.
 */
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.Transfer;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    internal abstract class PreAnalyticsTestingModelInfoProcessorBase : ModelInfoProcessorBase
    {
        private readonly DataflowItemDataPreAnalyticsTesting _paTestingItemData;
        protected PreAnalyticsTestingModelInfoProcessorBase(DataflowRuntimeContext context, DataflowItemDataPreAnalyticsTesting paTestingItemData, Dictionary<string, string> outputFiles) : base(context, paTestingItemData)
        {
            _paTestingItemData = paTestingItemData;
            Context = context;
            OutputFiles = outputFiles;
        }

        /// <summary>
        /// The closing tags are written and the writer is closed whether or not ProcessInvoked was
        /// set, before the base EndOfInput runs.
        /// </summary>
        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            HTMLWriter.Write(ModelInfoRenderer.EndBodyTag());
            HTMLWriter.Write(ModelInfoRenderer.EndHTMLTag());
            HTMLWriter.Close();
            _paTestingItemData.TempFilePath = HTMLFileName;

            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        protected void EndProcessTable()
        {
            HTMLWriter.Write(ModelInfoRenderer.EndTableTag());
        }

        /// <summary>
        /// Setting ProcessInvoked here marks the processor as having produced output as soon as a
        /// table is started, even if no rows follow.
        /// </summary>
        protected void InitializeProcessTable(DelimitedLayout dLayout)
        {
            ProcessInvoked = true;
            HTMLWriter.Write(ModelInfoRenderer.StartTableTag());
            foreach (var field in dLayout.Fields)
            {
                if (field.IsIncluded)
                {
                    HTMLWriter.Write(ModelInfoRenderer.SetColumnFields(field.Name));
                }
            }
        }

        /// <summary>
        /// Values are rounded with the item data's RoundToDecimals before writing. Null cells
        /// become empty cells, so column positions stay aligned with the header.
        /// </summary>
        protected void ProcessRow(RecordObject row)
        {
            HTMLWriter.Write(ModelInfoRenderer.TableRowStartTag());

            var de = row.GetValues().ToArray();
            de = _paTestingItemData.RoundToDecimals(de);
            foreach (var cell in de)
            {
                if(cell == null)
                {
                    HTMLWriter.Write(ModelInfoRenderer.AddTableEmptyCell());
                    continue;
                }
                HTMLWriter.Write(ModelInfoRenderer.AddTableElement(cell.ToString()));
            }

            HTMLWriter.Write(ModelInfoRenderer.TableRowEndTag());
        }
    }
}
