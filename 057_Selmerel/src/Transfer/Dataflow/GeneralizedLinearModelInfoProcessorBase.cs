/*
 * Builds the HTML report pages for a generalized linear model. Subclasses call these helpers from
 * Render to write titled tables and text blocks through the shared HTMLWriter. Table rows are
 * streamed from delimited output files, one record at a time. Text blocks and the coefficient
 * count each come from a single record, and each must pass PreProcessing before it is used.
 * EndOfInput closes the page only if at least one record was handled, and then hands the file name
 * back to the model.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal abstract class GeneralizedLinearModelInfoProcessorBase : ModelInfoProcessorBase
    {
        protected readonly DataflowItemDataGeneralizedLinearModel GeneralizedLinearModel;
        /// <summary>
        /// Starts at zero and is only overwritten by ProcessCoefficient, so any text that uses it
        /// must be written after the coefficient file has been read.
        /// </summary>
        protected int NoOfCoefficients = 0;
        protected GeneralizedLinearModelInfoProcessorBase(DataflowRuntimeContext context, DataflowItemDataGeneralizedLinearModel generalizedLinearModel, Dictionary<string, string> outputFiles)
                : base(context, generalizedLinearModel)
        {
            GeneralizedLinearModel = generalizedLinearModel;
            OutputFiles = outputFiles;
            Context = context;            
        }

        /// <summary>
        /// Writes five line breaks and then opens a right-floated div; ProcessSummaryTextual calls
        /// this just before writing text records with alignRight set.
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
        /// Writes one record as a GLM text block. The row is taken from the record as it was
        /// received, and PreProcessing only decides whether anything is written.
        /// </summary>
        protected void ProcessTextual(RecordObject processed, bool alignRight = false)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var row = processed.GetValues().ToArray();

            processed = PreProcessing(processed, out var isRecordProcessed);

            if (!isRecordProcessed) return;

            HTMLWriter.Write(ModelInfoRenderer.AddTextualInformationGLM(row));

            // When alignRight is true, each written record also closes two divs. Without
            // alignRight, a div opened by AddTags stays open.
            if (alignRight == false) return;
            HTMLWriter.Write(ModelInfoRenderer.AddEndDivs());
            HTMLWriter.Write(ModelInfoRenderer.AddEndDivs());
        }

        /// <summary>
        /// Reads the coefficient count from the first value of a single-record file. A record that
        /// PreProcessing rejects leaves the previous count in place.
        /// </summary>
        protected void ProcessCoefficient(RecordObject processed)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var row = processed.GetValues().ToArray();

            processed = PreProcessing(processed, out var isRecordProcessed);

            if (!isRecordProcessed) return;

            // int.Parse throws if the first value is not integer text, for example "3.0".
            if(row.Length > 0)
                NoOfCoefficients = int.Parse(row[0].ToString());
        }

        /// <summary>
        /// Writes one table row. Unlike the text and coefficient paths, it skips PreProcessing, so
        /// every record the reader returns is rendered.
        /// </summary>
        private void Process(RecordObject processed)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var row = processed.GetValues().ToArray();
            // Values are rounded by the model before rendering, so the displayed precision follows
            // the model's settings.
            row = GeneralizedLinearModel.RoundToDecimals(row);

            HTMLWriter.Write(ModelInfoRenderer.TableRowStartTag());

            foreach (var value in row)
            {
                // A null value still gets an empty cell, which keeps the later values under their
                // headers; for example, [a, null, b] gives three cells.
                if (value == null)
                {
                    HTMLWriter.Write(ModelInfoRenderer.AddTableEmptyCell());
                    continue;
                }

                HTMLWriter.Write(ModelInfoRenderer.AddTableElement(value.ToString()));
            }

            HTMLWriter.Write(ModelInfoRenderer.TableRowEndTag());
        }

        /// <summary>
        /// Title and header, all data rows, then the closing tag. Each call produces one complete
        /// table.
        /// </summary>
        protected void AddTable(DelimitedLayout dLayout, string tableTitle, string filePath)
        {
            InitializeProcessTable(dLayout, tableTitle);
            ProcessTable(dLayout, filePath);
            EndProcessTable();
        }

        protected void AddNote(string note)
        {
            HTMLWriter.Write(ModelInfoRenderer.AddNote(note));
        }

        /// <summary>
        /// The header only includes fields marked IsIncluded. Process writes every value in the
        /// row, so the number of cells per row depends on what the reader returns.
        /// </summary>
        protected void InitializeProcessTable(DelimitedLayout dLayout, string tableTitle)
        {
            HTMLWriter.Write(ModelInfoRenderer.AddTitle(tableTitle));
            HTMLWriter.Write(ModelInfoRenderer.StartTableTag());
            foreach (var field in dLayout.Fields)
            {
                if (field.IsIncluded)
                    HTMLWriter.Write(ModelInfoRenderer.SetColumnFields(field.Name));
            }
        }

        /// <summary>
        /// Reads until the reader returns null. An empty file still yields a header with no rows,
        /// because the start tag has already been written.
        /// </summary>
        protected void ProcessTable(DelimitedLayout delimitedLayout, string filePath)
        {
            var reader = new DelimitedReader(delimitedLayout, filePath, Context);

            reader.Open();
            while (true)
            {
                var processed = reader.Process();

                if (processed == null)
                    break;

                Process(processed);
            }
            reader.Close();
        }
        protected void EndProcessTable()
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



        /// <summary>
        /// The body and html end tags and the file close are written only if some record was
        /// processed. Otherwise TempFilePath stays unset, but the base EndOfInput still runs.
        /// </summary>
        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if(ProcessInvoked==true)
            {
                HTMLWriter.Write(ModelInfoRenderer.EndBodyTag());
                HTMLWriter.Write(ModelInfoRenderer.EndHTMLTag());
                HTMLWriter.Close();
                GeneralizedLinearModel.TempFilePath = HTMLFileName;
            }           
        
          base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }
    }
}
