/*
 * Describes the output columns of a linear regression item for display, choosing the summary
 * statistics by the item's standard error type. AddOutbound appends an Output object and then a
 * Diagnostics object to the meta's referenced list. Output carries the model statistics as
 * elements and a Model_Estimates table as its child. Diagnostics gets its children only from the
 * two check box settings. GetMeta later reads the Model_Estimates table back by position, so it
 * depends on the order in which AddOutbound and the base class add entries.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class LinearRegressionMetaBuilder(DataflowItemDataMultiGroupTransformation itemData)
    : MetaBuilderBase(itemData),
        IHasAdvancedDiagnostics
{
    /// <summary>
    /// Casts the shared item data on every access and throws InvalidCastException if the builder
    /// holds another item type; GetMetaBuilder creates this class only from an item matching
    /// DataflowItemDataLinearRegression.
    /// </summary>
    private DataflowItemDataLinearRegression DataflowItemDataLinearRegression =>
        (DataflowItemDataLinearRegression)ItemData;

    public IMetaObject GetMeta()
    {
        // When OutboundMeta was built by BuildDisplayMeta, Input sits at index 0, Output at 1 and
        // Diagnostics at 2. Children[0] of Output is then the Model_Estimates table, the only
        // child that every branch of AddOutbound adds.
        var referenceSummaryOutput = DataflowItemDataLinearRegression.OutboundMeta.Referenced[1];
        var mainSummaryOutput = referenceSummaryOutput.Children[0];
        return mainSummaryOutput;
    }

    public override MetaObject AddOutbound(MetaObject meta)
    {
        var summary = new MetaObject("Output");
        // Generalized least squares and the default case share the five-column Model_Estimates
        // layout. Penalized least squares uses the three-column layout of Estimators, Step and
        // Estimates. Any error type not listed falls to the default statistics.
        switch (DataflowItemDataLinearRegression.ErrorType)
        {
            case StandardErrorType.GeneralizedLeastSquare:
                AddDiagnosticsMetaGLS(summary);
                summary.Children.Add(AddCoefficientsMeta());
                break;
            case StandardErrorType.PenalizedLeastSquare:
                AddDiagnosticsMetaPLS(summary);
                summary.Children.Add(AddCoefficientsMetaPLS());
                break;
            default:
                AddDiagnosticsMeta(summary);
                summary.Children.Add(AddCoefficientsMeta());
                break;
        }
        // Diagnostics is added to the referenced list even when both check boxes are off, so it
        // keeps its position and simply has no children in that case.
        var diagnostics = new MetaObject("Diagnostics");
        if (DataflowItemDataLinearRegression.TestDiagnosticsCheckBox)
        {
            diagnostics.Children.Add(AddTestDiagnostics());
        }
        if (DataflowItemDataLinearRegression.FittedAndResidualValuesCheckBox)
        {
            diagnostics.Children.Add(AddFittedAndResidualValues());
        }

        meta.Referenced.Add(summary);
        meta.Referenced.Add(diagnostics);
        return meta;
    }

    private MetaObject AddCoefficientsMeta()
    {
        var summary = new MetaObject("Model_Estimates");
        summary.AddElement("Estimators", DataType.String);
        summary.AddElement("Estimates", DataType.Real);
        summary.AddElement("Std_Error", DataType.Real);
        summary.AddElement("T_Statistic", DataType.Real);
        summary.AddElement("P-Value", DataType.String);
        return summary;
    }

    private MetaObject AddCoefficientsMetaPLS()
    {
        var summary = new MetaObject("Model_Estimates");
        summary.AddElement("Estimators", DataType.String);
        summary.AddElement("Step", DataType.String);
        summary.AddElement("Estimates", DataType.Real);
        return summary;
    }

    private void AddDiagnosticsMeta(MetaObject summary)
    {
        summary.AddElement("Number_Of_Coefficients", DataType.Integer);
        summary.AddElement("Residual_Standard_Error", DataType.Real);
        summary.AddElement("R-Squared", DataType.Real);
        summary.AddElement("Adj_R_Squared", DataType.Real);
        summary.AddElement("F-Statistic", DataType.Real);
        summary.AddElement("Num_df", DataType.Integer);
        summary.AddElement("Den_df", DataType.Real);
        summary.AddElement("P-Value", DataType.String);
    }

    private void AddDiagnosticsMetaGLS(MetaObject summary)
    {
        summary.AddElement("Number_Of_Coefficients", DataType.Integer);
        summary.AddElement("Residual_Standard_Error", DataType.Real);
        summary.AddElement("AIC", DataType.Real);
        summary.AddElement("BIC", DataType.Real);
        summary.AddElement("Loglikelihood", DataType.Real);
        summary.AddElement("Number_of_Fisher_Scoring_Iterations", DataType.Integer);
        summary.AddElement("Pseudo_R_Squared", DataType.Real);
        summary.AddElement("Num_df", DataType.Real);
        summary.AddElement("Den_df", DataType.Real);
    }

    private void AddDiagnosticsMetaPLS(MetaObject summary)
    {
        summary.AddElement("Minimum_Lambda", DataType.Real);
        summary.AddElement("Degrees of Freedom", DataType.Real);
        summary.AddElement("Residual_Standard_Error", DataType.Real);
        summary.AddElement("R-Squared", DataType.Real);
        summary.AddElement("Dev_Ratio", DataType.Real);
        summary.AddElement("Mean_Squared_Error", DataType.Real);
        summary.AddElement("Mean_Absolute_Error", DataType.Real);
    }

    private MetaObject AddFittedAndResidualValues()
    {
        MetaObject fittedResiduals = new MetaObject("Fitted_and_Residuals");
        fittedResiduals.AddElement("Fitted", DataType.Real);
        fittedResiduals.AddElement("Residuals", DataType.Real);

        return fittedResiduals;
    }

    private MetaObject AddTestDiagnostics()
    {
        MetaObject advanceDiagnostics = new MetaObject("Advance_Diagnostics");
        advanceDiagnostics.AddElement("Dataset", DataType.String);
        advanceDiagnostics.AddElement("Observations", DataType.Integer);
        // R-Squared is left out for generalized least squares, so that table has seven elements
        // instead of eight.
        if (DataflowItemDataLinearRegression.ErrorType
            != StandardErrorType.GeneralizedLeastSquare
        )
        {
            advanceDiagnostics.AddElement("R-Squared", DataType.Real);
        }

        advanceDiagnostics.AddElement("RMSE", DataType.Real);
        advanceDiagnostics.AddElement("Mean_Absolute_Error", DataType.Real);
        advanceDiagnostics.AddElement("Mean_Squared_Error", DataType.Real);
        advanceDiagnostics.AddElement("DependentVariable", DataType.String);
        advanceDiagnostics.AddElement("F-Statistic", DataType.String);

        return advanceDiagnostics;
    }
}
