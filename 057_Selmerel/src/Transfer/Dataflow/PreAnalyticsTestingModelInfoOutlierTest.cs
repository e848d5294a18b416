/*
 * Writes the random-forest outlier detection section of a pre-analytics HTML report.
 * InitializeModelInfo writes the heading, the title, a note defining the outlier score and a
 * horizontal rule. Render builds an eight-column table and fills it from the "OO" output file, one
 * row per record, through the base class helpers.
 */
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.Transfer;
using System.Collections.Generic;
using System;

namespace Selmerel.Transfer.Dataflow
{
    internal class PreAnalyticsTestingModelInfoOutlierTest : PreAnalyticsTestingModelInfoProcessorBase
    {
        public PreAnalyticsTestingModelInfoOutlierTest(DataflowRuntimeContext context, DataflowItemDataPreAnalyticsTesting preAnalyticsTesting, Dictionary<string, string> outputFiles) : base(context, preAnalyticsTesting, outputFiles)
        {

        }

        protected override void Render()
        {
            RenderOutlierTest();
        }

        public override void InitializeModelInfo()
        {
            HTMLWriter.Write(ModelInfoRenderer.InitializeSetColumnFields("Pre-Analytics Testing"));
            HTMLWriter.Write(ModelInfoRenderer.AddTitle("Outlier Detection by Random Forest"));
            HTMLWriter.Write(ModelInfoRenderer.AddTextualInformationPA("Outlier score defined as (observed - predicted)/rmse > threshold count as outlier"));
            HTMLWriter.Write(ModelInfoRenderer.AddHorizontalLine());
        }

        /// <summary>
        /// The table is always opened and closed, so an empty "OO" file yields a header-only table.
        /// </summary>
        private void RenderOutlierTest()
        {
            var layout = GetOutputLayoutHeadersForOutlierTest();

            InitializeProcessTable(layout);
            ProcessOutlierTest(layout);
            EndProcessTable();
        }

        /// <summary>
        /// Each row gives the cell's row and column, the observed and predicted values, the RMSE,
        /// the resulting score, the threshold it is compared against and the replacement value.
        /// Example using the stated definition: observed 10, predicted 4 and RMSE 2 give a score of
        /// 3.
        /// </summary>
        private DelimitedLayout GetOutputLayoutHeadersForOutlierTest()
        {
            var layout = new DelimitedLayout();

            layout.AddField("Row", DataType.Real);
            layout.AddField("Column", DataType.String);
            layout.AddField("Observed", DataType.Real);
            layout.AddField("Predicted", DataType.Real);
            layout.AddField("RMSE", DataType.Real);
            layout.AddField("Score", DataType.Real);
            layout.AddField("Threshold", DataType.Real);
            layout.AddField("Replacement", DataType.Real);

            return layout;
        }

        /// <summary>
        /// Reads until the reader returns null and renders each record with ProcessRow, which
        /// rounds it and writes empty cells for nulls.
        /// </summary>
        private void ProcessOutlierTest(DelimitedLayout delimitedLayout)
        {
            DelimitedReader reader = new DelimitedReader(delimitedLayout, OutputFiles["OO"], Context);
            reader.Open();
            while (true)
            {
                var inputObject = reader.Process();
                if (inputObject == null)
                    break;
                ProcessRow(inputObject);
            }
            reader.Close();
        }

    }
}
