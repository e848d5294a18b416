/*
 * Renders the linear regression Fitted and Residuals page. The title and a five-column header are
 * written first, then each record from the "ValuesFilePath" output file becomes a row through the
 * shared Process method, and finally the table is closed.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal class LinearRegressionModelInfoResidualFittedProcessor : LinearRegressionModelInfoProcessorBase
    {
        public LinearRegressionModelInfoResidualFittedProcessor(DataflowRuntimeContext context, DataflowItemDataLinearRegression linearRegressionModel, Dictionary<string, string> outputFiles)
            :base(context,linearRegressionModel, outputFiles)
        {
        }
        /// <summary>
        /// Header before rows: InitializeResidualsFitted must finish before the reader starts
        /// adding rows.
        /// </summary>
        protected override void Render()
        {
            var dLayout = GetOutputLayoutHeadersForResidualFitted();
            InitializeResidualsFitted(dLayout);
            ProcessResidualFitted(dLayout);
        }

        /// <summary>
        /// Only fields marked IsIncluded get a header cell.
        /// </summary>
        private void InitializeResidualsFitted(DelimitedLayout delimitedLayout)
        {
            HTMLWriter.Write(ModelInfoRenderer.AddTitle("Fitted and Residuals"));
            HTMLWriter.Write(ModelInfoRenderer.StartTableTag());
            foreach (var field in delimitedLayout.Fields)
            {
                if (field.IsIncluded)
                    HTMLWriter.Write(ModelInfoRenderer.SetColumnFields(field.Name));
            }
        }
        public override void InitializeModelInfo()
        {
            HTMLWriter.Write(ModelInfoRenderer.InitializeSetColumnFields("Linear Regression"));
        }
        /// <summary>
        /// The fields are parsed by position, so their order must match the columns in the values
        /// file: row number, dataset, actual, fitted, residual.
        /// </summary>
        private DelimitedLayout GetOutputLayoutHeadersForResidualFitted()
        {
            var dLayout = new DelimitedLayout();
            dLayout.AddField("S.no", DataType.Integer);
            dLayout.AddField("Dataset", DataType.String);
            dLayout.AddField("Actual", DataType.Real);
            dLayout.AddField("Fitted", DataType.Real);
            dLayout.AddField("Residuals", DataType.Real);

            return dLayout;
        }

        /// <summary>
        /// Reads until Process returns null. A missing "ValuesFilePath" key throws before any row
        /// is written, while the title and header have already been written.
        /// </summary>
        private void ProcessResidualFitted(DelimitedLayout delimitedLayout)
        {
            var reader = new DelimitedReader(delimitedLayout, OutputFiles["ValuesFilePath"], Context);          

            reader.Open();
            while (true)
            {
                var processed = reader.Process();

                if (processed == null)
                    break;
                Process(processed);
            }

            // The table is closed before the reader, and align is false, so no div closing tag is
            // added.
            EndProcessTable(align: false);
            reader.Close();

        }
    }
}
