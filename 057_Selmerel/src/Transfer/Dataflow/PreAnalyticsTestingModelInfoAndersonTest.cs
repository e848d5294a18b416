/*
 * Writes the Anderson-Darling normality test section of a pre-analytics HTML report.
 * InitializeModelInfo writes the heading, the test title, the null hypothesis and a horizontal
 * rule. Render then builds a four-column table and fills it with one row per record of the "ONT"
 * output file, using the shared helpers of PreAnalyticsTestingModelInfoProcessorBase.
 */
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.Transfer;
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow
{
    internal class PreAnalyticsTestingModelInfoAndersonTest : PreAnalyticsTestingModelInfoProcessorBase
    {
        public PreAnalyticsTestingModelInfoAndersonTest(DataflowRuntimeContext context, DataflowItemDataPreAnalyticsTesting preAnalyticsTesting, Dictionary<string, string> outputFiles) : base(context, preAnalyticsTesting, outputFiles)
        {

        }

        protected override void Render()
        {
            RenderAndersonTest();
        }

        public override void InitializeModelInfo()
        {
            HTMLWriter.Write(ModelInfoRenderer.InitializeSetColumnFields("Pre-Analytics Testing"));
            HTMLWriter.Write(ModelInfoRenderer.AddTitle("Anderson-Darling Normality Test"));
            HTMLWriter.Write(ModelInfoRenderer.AddTextualInformationPA("Null Hypothesis: Data is not different from normal distribution"));
            HTMLWriter.Write(ModelInfoRenderer.AddHorizontalLine());
        }

        /// <summary>
        /// InitializeProcessTable marks the processor as having run and writes the header row.
        /// EndProcessTable closes the table even when no rows were read.
        /// </summary>
        private void RenderAndersonTest()
        {
            var layout = GetOutputLayoutHeadersForAndersonTest();

            InitializeProcessTable(layout);
            ProcessAndersonTest(layout);
            EndProcessTable();
        }

        private DelimitedLayout GetOutputLayoutHeadersForAndersonTest()
        {
            var layout = new DelimitedLayout();

            layout.AddField("Field", DataType.String);
            layout.AddField("AD Statistic", DataType.Real);
            layout.AddField("P Value", DataType.Real);
            layout.AddField("Follows Normal Distribution", DataType.Real);

            return layout;
        }

        /// <summary>
        /// Reads until the reader returns null, and each record becomes a rounded table row through
        /// ProcessRow.
        /// </summary>
        private void ProcessAndersonTest(DelimitedLayout delimitedLayout)
        {
            DelimitedReader reader = new DelimitedReader(delimitedLayout, OutputFiles["ONT"], Context);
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
