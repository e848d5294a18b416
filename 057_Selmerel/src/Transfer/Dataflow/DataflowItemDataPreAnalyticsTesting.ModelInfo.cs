/*
 * Writes the HTML report for pre-analytics tests through modelInfoRenderer. One Initialize method
 * writes a test's title and hypothesis text. InitailizeProcessTable opens a table with a header
 * per layout field, ProcessRow adds rows from records as given, and EndProcessTable closes the
 * table. EndOfInput ends and closes the document and records its path, and AssignOutput hands the
 * HTML to a parent only when one was given.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow;

namespace Selmerel.Transfer.Dataflow;
internal class PreAnalyticsTestingModelInfoTransformationProcessor : Selmerel.DataTransfer.Dataflow.ModelInfoProcessorBase
{
    /// <summary>
    /// Null unless passed in; then AssignOutput sends nothing onward.
    /// </summary>
    ISupportsMultiGraphs ParentProcessor;
    readonly DataflowItemDataPreAnalyticsTesting PATestingItemData;
    public PreAnalyticsTestingModelInfoTransformationProcessor(DataflowRuntimeContext context,
            DataflowItemDataPreAnalyticsTesting paTestingItemData, ISupportsMultiGraphs parentProcessor = default) 
            : base(context, paTestingItemData)
    {
        ParentProcessor = parentProcessor;
        PATestingItemData = paTestingItemData;
        Context = context;
    }
    public void InitailizeProcessTable(DelimitedLayout dLayout)
    {
        // Opening a table marks the processor as invoked, since ProcessRow does not set the flag.
        ProcessInvoked = true;
        HTMLWriter.Write(modelInfoRenderer.StartTableTag());
        foreach (BaseField field in dLayout.Fields)
        {
            // Unlike the linear-regression tables, every field gets a header, included or not.
            HTMLWriter.Write(modelInfoRenderer.SetColumnFields(field.Name));
        }
    }
    /// <summary>
    /// Rows skip the base Processor and PreProcessing. Values are written exactly as in the record,
    /// and null becomes an empty cell.
    /// </summary>
    public void ProcessRow(RecordObject row)
    {
        HTMLWriter.Write(modelInfoRenderer.TableRowStartTag());
        var rowValues = row.GetValues().ToArray();
        for (int i = 0; i < rowValues.Length; i++)
        {
            if (rowValues[i] == null)
                HTMLWriter.Write(modelInfoRenderer.AddTableEmptyCell());
            else
                HTMLWriter.Write(modelInfoRenderer.AddTableElement(rowValues[i].ToString()));
        }
        HTMLWriter.Write(modelInfoRenderer.TableRowEndTag());
    }
    /// <summary>
    /// Each test heading writes the section title, the test name, an explanatory line and a
    /// horizontal rule, in that order.
    /// </summary>
    public void InitializeModelInfoAndersonTest()
    {
        HTMLWriter.Write(modelInfoRenderer.InitializeSetColumnFields("Pre Analytics Testing"));
        HTMLWriter.Write(modelInfoRenderer.InitializeSetColumnFields("Anderson-Darling Normality Test"));
        HTMLWriter.Write(modelInfoRenderer.AddTextualInformationPA("Null Hypothesis: Data is not different from normal distribution"));
        HTMLWriter.Write(modelInfoRenderer.AddHorizontalLine());
    }
    public void InitializeModelInfoBPTest()
    {
        HTMLWriter.Write(modelInfoRenderer.InitializeSetColumnFields("Pre Analytics Testing"));
        HTMLWriter.Write(modelInfoRenderer.InitializeSetColumnFields("Studentized Breusch Pagan Test for Heteroscedasticity"));
        HTMLWriter.Write(modelInfoRenderer.AddTextualInformationPA("Null Hypothesis: The variance is contant"));
        HTMLWriter.Write(modelInfoRenderer.AddHorizontalLine());
    }
    public void InitializeModelInfoVIFTest()
    {
        HTMLWriter.Write(modelInfoRenderer.InitializeSetColumnFields("Pre Analytics Testing"));
        HTMLWriter.Write(modelInfoRenderer.InitializeSetColumnFields("Variance Inflation Factor Test"));
        HTMLWriter.Write(modelInfoRenderer.AddTextualInformationPA("VIF > 10 concludes significant multicolinearity among the independent variables"));
        HTMLWriter.Write(modelInfoRenderer.AddHorizontalLine());
    }
    public void InitializeModelInfoOutlierTest()
    {
        HTMLWriter.Write(modelInfoRenderer.InitializeSetColumnFields("Pre Analytics Testing"));
        HTMLWriter.Write(modelInfoRenderer.InitializeSetColumnFields("Outlier Detection by Random Forest"));
        HTMLWriter.Write(modelInfoRenderer.AddTextualInformationPA("Outlier score defined as (observed - predicted)/rmse > threshold count as outlier"));
        HTMLWriter.Write(modelInfoRenderer.AddHorizontalLine());
    }
    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        // Runs unconditionally, so a report with no tables is still ended, closed and given a
        // path.
        HTMLWriter.Write(modelInfoRenderer.EndBodyTag());
        HTMLWriter.Write(modelInfoRenderer.EndHTMLTag());
        HTMLWriter.Close();
        PATestingItemData.TempFilePath = HTMLFileName;

        base.EndOfInput(completedPrecedingActions, endOfInputComplete);
    }
    public void EndProcessTable()
    {
        // Must follow InitailizeProcessTable and its rows; no divs are opened here, so none are
        // closed.
        HTMLWriter.Write(modelInfoRenderer.EndTableTag());
    }

    protected override void AssignOutput()
    {
        if (ParentProcessor is { } nestedParent)
        {
            nestedParent.OutboundMeta = PATestingItemData.OutboundMeta;
            nestedParent.Graphs?.Add(HTMLText.ToString());
        }
    }
}
