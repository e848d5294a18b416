/*
 * Shares the row-writing, table-closing and page-closing steps used by the linear regression
 * report pages. Subclasses open a table, pass each record from a delimited reader to Process, and
 * then call EndProcessTable. EndOfInput finishes the HTML file and stores its name on the model so
 * the finished page can be found.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal abstract class LinearRegressionModelInfoProcessorBase : ModelInfoProcessorBase
    {
        protected readonly DataflowItemDataLinearRegression LinearRegressionModel;
        /// <summary>
        /// Set only by ProcessCoefficient and starts at zero.
        /// </summary>
        protected int NoOfCoefficients = 0;

        protected LinearRegressionModelInfoProcessorBase(DataflowRuntimeContext context, DataflowItemDataLinearRegression linearRegressionModel, Dictionary<string, string> outputFiles)
            : base(context, linearRegressionModel)
        {
            LinearRegressionModel = linearRegressionModel;
            OutputFiles = outputFiles;
            Context = context;
        }
        /// <summary>
        /// Unlike ProcessCoefficient, this does not call PreProcessing, so every record is written.
        /// Values are rounded by the model, and a null value becomes an empty cell so the columns
        /// stay aligned.
        /// </summary>
        protected void Process(RecordObject processed)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var row = processed.GetValues().ToArray();
            row = LinearRegressionModel.RoundToDecimals(row);

            HTMLWriter.Write(ModelInfoRenderer.TableRowStartTag());

            foreach (var value in row)
            {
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
        /// A record rejected by PreProcessing leaves the count unchanged. int.Parse throws if the
        /// first value is not integer text.
        /// </summary>
        protected void ProcessCoefficient(RecordObject processed)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var row = processed.GetValues().ToArray();

            processed = PreProcessing(processed, out var isRecordProcessed);

            if (!isRecordProcessed) return;

            if (row.Length > 0)
                NoOfCoefficients = int.Parse(row[0].ToString());
        }
        /// <summary>
        /// With align set to true, one extra div is closed after the table. The shown subclasses
        /// pass false.
        /// </summary>
        protected void EndProcessTable(bool align = false)
        {
            HTMLWriter.Write(ModelInfoRenderer.EndTableTag());

            if (align == false) return;
            HTMLWriter.Write(ModelInfoRenderer.AddEndDivs());
        }
        /// <summary>
        /// Unlike the GLM base, this writes the end tags and closes the writer every time, even
        /// when no record was processed, and then calls the base EndOfInput.
        /// </summary>
        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            HTMLWriter.Write(ModelInfoRenderer.EndBodyTag());
            HTMLWriter.Write(ModelInfoRenderer.EndHTMLTag());
            HTMLWriter.Close();
            LinearRegressionModel.TempFilePath = HTMLFileName;

            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }
    }
}
