/*
 * Shared base for the AutoML report tabs. It keeps the AutoML item data, the map of output files
 * and the runtime context. It streams a delimited file row by row into an overridable per-record
 * hook and writes table scaffolding plus the closing HTML. Derived classes override the record
 * overload of ProcessTable and call the file overload, which feeds it every record. EndOfInput
 * finishes the document and stores its file name on the item data.
 */
using Selmerel.Core;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using BaseField = Selmerel.Transfer.BaseField;

namespace Selmerel.Transfer.Dataflow
{
    internal abstract class AutoMLModelInfoProcessorBase : ModelInfoProcessorBase
    {
        protected readonly DataflowItemDataAutoML AutoMLItemData;
        public AutoMLModelInfoProcessorBase(DataflowRuntimeContext context, DataflowItemDataAutoML DTItemData, Dictionary<string, string> outputFiles) : base(context, DTItemData)
        {
            AutoMLItemData = DTItemData;
            OutputFiles = outputFiles;
            Context = context;
        }

        /// <summary>
        /// Headers are written only for fields with IsIncluded set. Hidden fields are still read
        /// from the file but never shown. Rows must be written after this and before
        /// EndProcessTable.
        /// </summary>
        public void InitializeProcessTable(DelimitedLayout dLayout, string tableTitle)
        {
            HTMLWriter.Write(ModelInfoRenderer.AddTitle(tableTitle));
            HTMLWriter.Write(ModelInfoRenderer.StartTableTag(95));
            foreach (BaseField field in dLayout.Fields)
            {
                if (field.IsIncluded)
                {
                    HTMLWriter.Write(ModelInfoRenderer.SetColumnFields(field.Name));
                }
            }
        }

        /// <summary>
        /// The reader is opened before the loop and closed after it. The loop ends only at the
        /// break, when Process returns null.
        /// </summary>
        public void ProcessTable(DelimitedLayout DLayout, string filePath)
        {
            var overviewReader = new DelimitedReader(DLayout, filePath, Context);
            overviewReader.Open();

            bool inStream = true;
            while (inStream)
            {
                var record = overviewReader.Process();

                if (record == null)
                {
                    break;
                }
                ProcessTable(record, DLayout);
            }
            overviewReader.Close();
        }

        /// <summary>
        /// The default does nothing with rows, so a subclass that does not override this renders an
        /// empty table body.
        /// </summary>
        protected virtual void ProcessTable(RecordObject processed, DelimitedLayout layout)
        {
        }
        public void EndProcessTable()
        {
            HTMLWriter.Write(ModelInfoRenderer.EndTableTag());
        }
        /// <summary>
        /// Body and html end tags are written before the writer is closed. Only then is the
        /// finished file name published to TempFilePath, and the base step runs last.
        /// </summary>
        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            HTMLWriter.Write(ModelInfoRenderer.EndBodyTag());
            HTMLWriter.Write(ModelInfoRenderer.EndHTMLTag());
            HTMLWriter.Close();
            AutoMLItemData.TempFilePath = HTMLFileName;
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }
    }
}
