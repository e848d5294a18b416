/*
 * Renders the linear regression Test/Train Analysis page as one table. Render writes the title and
 * header, then streams the rows from the "TestFilePath" output file, then closes the table. The
 * R-Squared column is left out when the model uses generalized least squares, so the header and
 * the file layout must agree on that column.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal class LinearRegressionModelInfoAdvancedDiagnosticsProcessor : LinearRegressionModelInfoProcessorBase
    {
        public LinearRegressionModelInfoAdvancedDiagnosticsProcessor(DataflowRuntimeContext context, DataflowItemDataLinearRegression linearRegressionModel, Dictionary<string, string> outputFiles)
            : base(context, linearRegressionModel, outputFiles)
        {
        }
        /// <summary>
        /// The same layout object drives both the header and the reader, so the column names and
        /// the parsed fields stay in step.
        /// </summary>
        protected override void Render()
        {
            var dLayout = GetOutputLayoutHeadersForAdvancedDiagnostics();

            InitializeTestTrainAnalysis(dLayout);
            ProcessAdvancedDiagnostics(dLayout);
        }

        /// <summary>
        /// Only fields marked IsIncluded appear in the header.
        /// </summary>
        private void InitializeTestTrainAnalysis(DelimitedLayout delimitedLayout)
        {
            HTMLWriter.Write(ModelInfoRenderer.AddTitle("Test/Train Analysis"));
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

        private DelimitedLayout GetOutputLayoutHeadersForAdvancedDiagnostics()
        {
            var dLayout = new DelimitedLayout();
            dLayout.AddField("Dataset", DataType.String);
            dLayout.AddField("Observations", DataType.Integer);
            // With GeneralizedLeastSquare errors the layout has five columns, without R-Squared.
            // Otherwise it has six.
            if(LinearRegressionModel.ErrorType != StandardErrorType.GeneralizedLeastSquare)
                dLayout.AddField("R-Squared", DataType.Real);
            dLayout.AddField("RMSE", DataType.Real);
            dLayout.AddField("MAE", DataType.Real);
            dLayout.AddField("MSE", DataType.Real);

            return dLayout;
        }
        /// <summary>
        /// Every record the reader returns becomes a table row. An empty file gives a table with
        /// only the header row.
        /// </summary>
        private void ProcessAdvancedDiagnostics(DelimitedLayout delimitedLayout)
        {
            var reader = new DelimitedReader(delimitedLayout, OutputFiles["TestFilePath"], Context);            

            reader.Open();
            while (true)
            {
                var processed = reader.Process();

                if (processed == null)
                    break;
                Process(processed);
            }

            // align is false, so no closing divs are written after the table.
            EndProcessTable(align:false);
            reader.Close();
        }
    }
}
