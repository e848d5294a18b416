/*
 * Writes the linear-regression model report as HTML through the base class's HTMLWriter, with
 * modelInfoRenderer producing each fragment. The Initialize methods write headings and table
 * column headers. Process adds one table row per record, and ProcessTextual adds a summary block
 * chosen by the standard-error type. EndProcessTable and AddTags close tables and place layout
 * divs, and EndOfInput ends the document, closes the writer and records the file path on the item
 * data. AssignOutput passes the finished HTML and the outbound metadata to a parent processor, but
 * only when one was given.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Visualization;
using Selmerel.DataTransfer.Dataflow;

namespace Selmerel.Transfer.Dataflow;
internal class LinearRegressionModelInfoTransformationProcessor : Selmerel.DataTransfer.Dataflow.ModelInfoProcessorBase
{
    /// <summary>
    /// Stays null unless a parent is passed to the constructor; in that case AssignOutput sends
    /// nothing onward.
    /// </summary>
    ISupportsMultiGraphs ParentProcessor;
    readonly DataflowItemDataLinearRegression LRItemData;

    public LinearRegressionModelInfoTransformationProcessor(DataflowRuntimeContext context,
            DataflowItemDataLinearRegression lrItemData, ISupportsMultiGraphs parentProcessor = default) 
            : base(context, lrItemData)
    {
        ParentProcessor = parentProcessor;
        LRItemData = lrItemData;
        Context = context;
    }
    public void Process(RecordObject task)
    {
        // Set before any early return, so a record that PreProcessing drops still counts as
        // processed.
        ProcessInvoked = true;
        CheckRecordLimit();
        // The record passes through the base Processor first, and its values are rounded to the
        // item's configured decimals before any HTML is built.
        var output = Processor.Process(task);
        var outputValues = output.GetValues().ToArray();
        outputValues = LRItemData.RoundToDecimals(outputValues);
        // Only the shouldProcess flag from this call is used below; the cells come from the values
        // already rounded above.
        output = PreProcessing(output, out var shouldProcess);
        if (!shouldProcess) return;
        HTMLWriter.Write(modelInfoRenderer.TableRowStartTag());
        // Writes one cell per value in record order, and a null value becomes an empty cell so the
        // columns stay aligned with the headers.
        for (int i = 0; i < outputValues.Length; i++)
        {
            if (outputValues[i] == null)
                HTMLWriter.Write(modelInfoRenderer.AddTableEmptyCell());
            else
                HTMLWriter.Write(modelInfoRenderer.AddTableElement(outputValues[i].ToString()));
        }
        HTMLWriter.Write(modelInfoRenderer.TableRowEndTag());
    }

    public void ProcessTextual(RecordObject task, bool alignRight = false)
    {
        ProcessInvoked = true;
        CheckRecordLimit();
        var output = Processor.Process(task);
        var outputValues = output.GetValues().ToArray();
        outputValues = LRItemData.RoundToDecimals(outputValues);
        output = PreProcessing(output, out var shouldProcess);
        if (!shouldProcess) return;

        // GLS and PLS results each have their own text layout; every other error type uses the
        // general layout.
        if (LRItemData.ErrorType == StandardErrorType.GeneralizedLeastSquare)
        {
            HTMLWriter.Write(modelInfoRenderer.AddTextualInformationGLS(outputValues));
        }
        else if (LRItemData.ErrorType == StandardErrorType.PenalizedLeastSquare)
        {
            HTMLWriter.Write(modelInfoRenderer.AddTextualInformationPLS(outputValues));
        }
        else
        {
            HTMLWriter.Write(modelInfoRenderer.AddTextualInformation(outputValues));
        }
        // Closes two divs that an earlier layout call must have opened; otherwise this would leave
        // unmatched end tags.
        if (alignRight)
        {
            HTMLWriter.Write(modelInfoRenderer.AddEndDivs());
            HTMLWriter.Write(modelInfoRenderer.AddEndDivs());
        }
    }
    public void EndProcessTable(bool alignLeft = false, bool alignRight = false)
    {
        // Closes the table opened by one of the Initialize methods; one div is also closed when
        // either alignment flag is set.
        HTMLWriter.Write(modelInfoRenderer.EndTableTag());
        if (alignLeft || alignRight)
        {
            HTMLWriter.Write(modelInfoRenderer.AddEndDivs());
        }
    }
    /// <summary>
    /// Writes three line breaks and then opens a right-floated div, which stays open until a later
    /// AddEndDivs closes it.
    /// </summary>
    public void AddTags()
    {
        HTMLWriter.Write(modelInfoRenderer.AddBreakPoint());
        HTMLWriter.Write(modelInfoRenderer.AddBreakPoint());
        HTMLWriter.Write(modelInfoRenderer.AddBreakPoint());
        HTMLWriter.Write(modelInfoRenderer.AddDivFloatRight());
    }
    public void InitializeModelInfoSummary()
    {
        // The predictor count covers included fields that are not the dependent variable. For
        // example, 5 included fields with 1 dependent gives 4.
        var nonDependentFields = LRItemData.Layout.Fields.Cast<BaseField>().Where(field => field.IsIncluded && !field.IsDependent);
        HTMLWriter.Write(modelInfoRenderer.InitializeSetColumnFields("Linear Regression"));
        // The GLS header adds method and weight types, the PLS header adds shrinkage type and
        // tuning parameter, and the default header shows only the dependent variable, error type,
        // predictor count and observations.
        if (LRItemData.ErrorType == StandardErrorType.GeneralizedLeastSquare)
            HTMLWriter.Write(modelInfoRenderer.TextualInformationLinearRegressionGLS(LRItemData.DependentVariableName, LRItemData.ErrorType.ToString(), LRItemData.MethodType.ToString(), LRItemData.WeightType.ToString(), nonDependentFields.Count(), LRItemData.NoOfObservations));
        else if (LRItemData.ErrorType == StandardErrorType.PenalizedLeastSquare)
            HTMLWriter.Write(modelInfoRenderer.TextualInformationLinearRegressionPLS(LRItemData.DependentVariableName, LRItemData.ErrorType.ToString(), LRItemData.ShrinkageType.ToString(), LRItemData.TuningParam, nonDependentFields.Count(), LRItemData.NoOfObservations));
        else
            HTMLWriter.Write(modelInfoRenderer.TextualInformationLinearRegression(LRItemData.DependentVariableName, LRItemData.ErrorType.ToString(), nonDependentFields.Count(), LRItemData.NoOfObservations));
    }
    public void InitializeModelInfoResidualFitted()
    {
        HTMLWriter.Write(modelInfoRenderer.InitializeSetColumnFields("Linear Regression"));
    }
    public void InitializeModelInfoAdvancedDiagnostics()
    {
        HTMLWriter.Write(modelInfoRenderer.InitializeSetColumnFields("Linear Regression"));
    }
    public void InitializeANOVATable(DelimitedLayout DLayout)
    {
        // Opens a table and writes a header only for included fields, so rows written later by
        // Process must match those columns in number and order.
        HTMLWriter.Write(modelInfoRenderer.AddTitle("ANOVA"));
        HTMLWriter.Write(modelInfoRenderer.StartTableTag());
        foreach (BaseField field in DLayout.Fields)
        {
            if (field.IsIncluded)
            {
                HTMLWriter.Write(modelInfoRenderer.SetColumnFields(field.Name));
            }
        }
    }
    public void InitializeResidualsFitted(DelimitedLayout DLayout)
    {
        HTMLWriter.Write(modelInfoRenderer.AddTitle("Fitted and Residuals"));
        HTMLWriter.Write(modelInfoRenderer.StartTableTag());
        foreach (BaseField field in DLayout.Fields)
        {
            if (field.IsIncluded)
            {
                HTMLWriter.Write(modelInfoRenderer.SetColumnFields(field.Name));
            }
        }
    }
    public void InitializeTestTrainAnalysis(DelimitedLayout DLayout)
    {
        HTMLWriter.Write(modelInfoRenderer.AddTitle("Test/Train Analysis"));
        HTMLWriter.Write(modelInfoRenderer.StartTableTag());
        foreach (BaseField field in DLayout.Fields)
        {
            if (field.IsIncluded)
            {
                HTMLWriter.Write(modelInfoRenderer.SetColumnFields(field.Name));
            }
        }
    }
    public void InitializeCoefficients(DelimitedLayout DLayout, bool alignLeft = false, bool alignRight = false)
    {
        // Opens a div only for the left-aligned layout. EndProcessTable with an alignment flag
        // closes it.
        if (alignLeft) HTMLWriter.Write(modelInfoRenderer.AddDivs());
        HTMLWriter.Write(modelInfoRenderer.AddTitle("Coefficients"));
        HTMLWriter.Write(modelInfoRenderer.StartTableTag());
        foreach (BaseField field in DLayout.Fields)
        {
            if (field.IsIncluded)
            {
                HTMLWriter.Write(modelInfoRenderer.SetColumnFields(field.Name));
            }
        }
    }
    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        // Runs on every call, whether or not any record was processed, so the file is always ended
        // and closed.
        HTMLWriter.Write(modelInfoRenderer.EndBodyTag());
        HTMLWriter.Write(modelInfoRenderer.EndHTMLTag());
        HTMLWriter.Close();
        // Stored before base.EndOfInput runs, so the base class and later steps can find the file.
        LRItemData.TempFilePath = HTMLFileName;

        base.EndOfInput(completedPrecedingActions, endOfInputComplete);
    }

    protected override void AssignOutput()
    {
        // Sends this report's HTML to the parent's Graphs list only when that list exists, and
        // hands the parent the outbound metadata it emits with.
        if (ParentProcessor is { } nestedParent)
        {
            nestedParent.OutboundMeta = LRItemData.OutboundMeta;
            nestedParent.Graphs?.Add(HTMLText.ToString());
        }
    }
}
