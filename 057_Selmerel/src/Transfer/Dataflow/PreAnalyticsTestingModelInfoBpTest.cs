/*
 * Writes the studentized Breusch-Pagan heteroscedasticity test section of a pre-analytics HTML
 * report. InitializeModelInfo writes the heading, the title, the constant-variance null hypothesis
 * and a horizontal rule. Render builds a three-column table of statistic, degrees of freedom and
 * p-value, and fills it from the "OBPT" output file through the base class helpers.
 */
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.Transfer;
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow
{
    internal class PreAnalyticsTestingModelInfoBpTest : PreAnalyticsTestingModelInfoProcessorBase
    {
        public PreAnalyticsTestingModelInfoBpTest(DataflowRuntimeContext context, DataflowItemDataPreAnalyticsTesting preAnalyticsTesting, Dictionary<string, string> outputFiles) : base(context, preAnalyticsTesting, outputFiles)
        {

        }

        protected override void Render()
        {
            RenderBpTest();
        }

        public override void InitializeModelInfo()
        {
            HTMLWriter.Write(ModelInfoRenderer.InitializeSetColumnFields("Pre-Analytics Testing"));
            HTMLWriter.Write(ModelInfoRenderer.AddTitle("Studentized Breusch Pagan Test for Heteroscedasticity"));
            HTMLWriter.Write(ModelInfoRenderer.AddTextualInformationPA("Null Hypothesis: The variance is constant"));
            HTMLWriter.Write(ModelInfoRenderer.AddHorizontalLine());
        }

        /// <summary>
        /// Writes the header, then the rows, then closes the table. The header call also sets
        /// ProcessInvoked.
        /// </summary>
        private void RenderBpTest()
        {
            var layout = GetOutputLayoutHeadersForBpTest();

            InitializeProcessTable(layout);
            ProcessBpTest(layout);
            EndProcessTable();
        }

        private DelimitedLayout GetOutputLayoutHeadersForBpTest()
        {
            var layout = new DelimitedLayout();

            layout.AddField("Breusch Pagan Value", DataType.Real);
            layout.AddField("Degrees of Freedom", DataType.Integer);
            layout.AddField("P Value", DataType.Real);

            return layout;
        }

        /// <summary>
        /// Writes one table row per record until the reader returns null. Values are rounded inside
        /// ProcessRow.
        /// </summary>
        private void ProcessBpTest(DelimitedLayout delimitedLayout)
        {
            DelimitedReader reader = new DelimitedReader(delimitedLayout, OutputFiles["OBPT"], Context);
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
