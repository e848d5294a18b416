/*
 * Renders the variance inflation factor test results as a model-info HTML section.
 * InitializeModelInfo writes the section header, the title, a note on the VIF > 10 threshold and a
 * horizontal rule. Render reads the "OVIF" output file with a two-column layout of field name and
 * VIF value. Each row goes to ProcessRow between InitializeProcessTable and EndProcessTable.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// ModelInfo Processor of Variance Inflation Factor Test
/// </summary>
internal class PreAnalyticsTestingModelInfoVifTest
    : PreAnalyticsTestingModelInfoProcessorBase
{
    public PreAnalyticsTestingModelInfoVifTest(DataflowRuntimeContext context,
     DataflowItemDataPreAnalyticsTesting preAnalyticsTesting,
     Dictionary<string, string> outputFiles) : base(context, preAnalyticsTesting, outputFiles)
    {
    }

    protected override void Render()
    {
        RenderVifTest();
    }

    public override void InitializeModelInfo()
    {
        HTMLWriter.Write(ModelInfoRenderer.InitializeSetColumnFields("Pre-Analytics Testing"));
        HTMLWriter.Write(ModelInfoRenderer.AddTitle("Variance Inflation Factor"));
        HTMLWriter.Write(ModelInfoRenderer.AddTextualInformationPA("VIF > 10 concludes significant multicollinearity among the independent variables"));
        HTMLWriter.Write(ModelInfoRenderer.AddHorizontalLine());
    }
    private void RenderVifTest()
    {
        var outputLayoutMetaData = GetOutputLayoutHeadersForVifTest();

        InitializeProcessTable(outputLayoutMetaData);

        ProcessVifTest(outputLayoutMetaData);

        EndProcessTable();
    }
    /// <summary>
    /// The order of the fields, a string field name followed by a real VIF value, must match the
    /// column order of the file being read.
    /// </summary>
    private DelimitedLayout GetOutputLayoutHeadersForVifTest()
    {
        var outputLayoutMetaData = new DelimitedLayout();
        outputLayoutMetaData.AddField("Field", DataType.String);
        outputLayoutMetaData.AddField("VIF", DataType.Real);
        return outputLayoutMetaData;
    }
    private void ProcessVifTest(DelimitedLayout delimitedLayout)
    {
        // OutputFiles must contain the "OVIF" key, or the lookup throws KeyNotFoundException.
        var delimitedReader = new DelimitedReader(delimitedLayout, OutputFiles["OVIF"], Context);
        delimitedReader.Open();

        // Reads until Process returns null. The reader is closed only when the loop ends without
        // an exception.
        while (true)
        {
            var record = delimitedReader.Process();
            if (record == null) break;

            ProcessRow(record);
        }

        delimitedReader.Close();
    }
}
