/*
 * Builds the output schema of a generalized linear model step as two referenced objects. Output
 * carries summary fitting statistics directly, plus a Model_Estimates table whose Odds_Ratio and
 * Marginal columns appear only for Logit and Probit. Diagnostics holds, in order: a Probability
 * table for the Binomial family only; fitted values and residuals; an Advance_Diagnostics table of
 * classification or regression metrics chosen by family; and an AdvanceDiagnostics table of test
 * results.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class GeneralizedLinearModelMetaBuilder : MetaBuilderBase, IHasAdvancedDiagnostics
{
    public GeneralizedLinearModelMetaBuilder(DataflowItemDataMultiGroupTransformation itemData) : base(itemData)
    {
    }

    private DataflowItemDataGeneralizedLinearModel DataflowItemDataGeneralizedLinearModel =>
        (DataflowItemDataGeneralizedLinearModel)ItemData;

    public IMetaObject GetMeta()
    {
        // Referenced[1] is Diagnostics. Because AddOutbound inserts Probability first, its first
        // child is the Probability table for Binomial and Fitted_and_Residuals for any other
        // family.
        IMetaObject htmlOutbound = DataflowItemDataGeneralizedLinearModel.OutboundMeta.Referenced[1];
        IMetaObject metaChild = htmlOutbound.Children[0];
        return metaChild;
    }

    public override MetaObject AddOutbound(MetaObject meta)
    {
        var modelSummary = new MetaObject("Output");
        // Summary statistics sit directly on Output as elements, while the estimates go into a
        // child table.
        AddSummaryElements(modelSummary);

        modelSummary.Children.Add(AddModelEstimates());

        var diagnostics = new MetaObject("Diagnostics");

        if (DataflowItemDataGeneralizedLinearModel.FamilyParam == FamilyParameter.Binomial)
        {
            diagnostics.Children.Add(AddProbabilities());
        }

        diagnostics.Children.Add(AddValueElements());

        diagnostics.Children.Add(AddTestDiagnostics());
        diagnostics.Children.Add(AddDiagnosticsMeta());

        meta.Referenced.Add(modelSummary);
        meta.Referenced.Add(diagnostics);

        return meta;
    }

    private MetaObject AddModelEstimates()
    {
        var estimatesMeta = new MetaObject("Model_Estimates");
        estimatesMeta.AddElement("Estimators", DataType.String);
        estimatesMeta.AddElement("Estimates", DataType.Real);
        estimatesMeta.AddElement("Std_Error", DataType.Real);
        estimatesMeta.AddElement("Z_Statistic", DataType.Real);
        // P-Value is a string column here and in AdvanceDiagnostics, while the other statistics
        // are Real.
        estimatesMeta.AddElement("P-Value", DataType.String);
        // Only these two model parameters add Odds_Ratio and Marginal; for example, Logit gives
        // seven columns and other parameters give five.
        if (DataflowItemDataGeneralizedLinearModel.ModelParam is ModelParameter.Logit or ModelParameter.Probit)
        {
            estimatesMeta.AddElement("Odds_Ratio", DataType.Real);
            estimatesMeta.AddElement("Marginal", DataType.Real);
        }

        return estimatesMeta;
    }

    private MetaObject AddDiagnosticsMeta()
    {
        // Named without the underscore, so it stays distinct from the Advance_Diagnostics table
        // added just before it.
        var meta = new MetaObject("AdvanceDiagnostics");
        meta.AddElement("Test_Name", DataType.String);
        meta.AddElement("X_Squared", DataType.Real);
        meta.AddElement("Degrees of Freedom", DataType.Integer);
        meta.AddElement("P-Value", DataType.String);
        meta.AddElement("LogLik", DataType.Real);
        return meta;
    }

    private void AddSummaryElements(MetaObject summary)
    {
        summary.AddElement("Dispersion_Parameter", DataType.Real);
        summary.AddElement("Residual_Deviance", DataType.Real);
        summary.AddElement("Null_Deviance", DataType.Real);
        summary.AddElement("Akaike_Information_Criterion", DataType.Real);
        summary.AddElement("Number_of_Fisher_Scoring_Iterations", DataType.Integer);
        summary.AddElement("Pseudo_R_Squared", DataType.Real);
    }

    private MetaObject AddValueElements()
    {
        var valuesMeta = new MetaObject("Fitted_and_Residuals");
        valuesMeta.AddElement("Y_Value", DataType.Real);
        valuesMeta.AddElement("Fitted", DataType.Real);
        valuesMeta.AddElement("Residuals", DataType.Real);
        return valuesMeta;
    }

    private MetaObject AddProbabilities()
    {
        var valuesMeta = new MetaObject("Probability");
        valuesMeta.AddElement("Y_Value", DataType.String);
        valuesMeta.AddElement("Predicted_Probability", DataType.Real);
        return valuesMeta;
    }

    private MetaObject AddTestDiagnostics()
    {
        // Family alone picks the metric set: Binomial gets classification metrics and every other
        // family gets regression metrics. Both tables share the name Advance_Diagnostics and end
        // with DependentVariable.
        if (DataflowItemDataGeneralizedLinearModel.FamilyParam == FamilyParameter.Binomial)
        {
            return AddClassificationMetrics();
        }
        return AddRegressionMetrics();
    }

    private MetaObject AddClassificationMetrics()
    {
        var meta = new MetaObject("Advance_Diagnostics");
        meta.AddElement("Dataset", DataType.String);
        meta.AddElement("Observations", DataType.Integer);
        meta.AddElement("Accuracy", DataType.Real);
        meta.AddElement("Error-Rate", DataType.Real);
        meta.AddElement("Precision", DataType.Real);
        meta.AddElement("Recall", DataType.Real);
        meta.AddElement("F1", DataType.Real);
        meta.AddElement("DependentVariable", DataType.String);

        return meta;
    }

    private MetaObject AddRegressionMetrics()
    {
        var outbound = new MetaObject("Advance_Diagnostics");
        outbound.AddElement("Dataset", DataType.String);
        outbound.AddElement("Observations", DataType.Integer);
        outbound.AddElement("RMSE", DataType.Real);
        outbound.AddElement("Mean_Absolute_Error", DataType.Real);
        outbound.AddElement("Mean_Squared_Error", DataType.Real);
        outbound.AddElement("DependentVariable", DataType.String);

        return outbound;
    }
}
