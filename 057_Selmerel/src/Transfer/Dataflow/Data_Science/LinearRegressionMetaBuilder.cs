/*
 * Describes the output of a linear regression step as metadata objects, choosing table layouts by
 * the R script the item will run for estimation. AddOutbound fills an "Output" object with summary
 * elements and a Model_Estimates child whose columns depend on that script. It then builds a
 * "Diagnostics" object whose optional tables are controlled by two check boxes, and appends both
 * objects to the meta passed in. GetMeta reads back into the item's stored outbound meta by
 * position, so it depends on the order in which those objects are added.
 */
using System.Collections;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow.Data_Science;

internal class LinearRegressionMetaBuilder : MetaBuilderBase, IHasAdvancedDiagnostics
{
    /// <summary>
    /// The cast holds because GetMetaBuilder creates this builder only for linear regression items.
    /// </summary>
    private DataflowItemDataLinearRegression LR => (DataflowItemDataLinearRegression)(object)ItemData;

    public LinearRegressionMetaBuilder(DataflowItemDataMultiGroupTransformation itemData) : base(itemData)
    {
    }

    public IMetaObject GetMeta()
    {
        // Walks by index: it takes the second referenced object of OutboundMeta, then that
        // object's first child. In the layout BuildDisplayMeta produces (Input, Output,
        // Diagnostics), this is Output's Model_Estimates table, because the summary entries are
        // elements rather than children. Adding another child before the estimates, or another
        // referenced object before Output, changes what is returned.
        return (IMetaObject)((IList)((IMetaObject)((IList)LR.OutboundMeta.Referenced)[1]).Children)[0];
    }

    public override MetaObject AddOutbound(MetaObject meta)
    {
        MetaObject val = new MetaObject("Output");
        // An exact string comparison on the script file name; any other name, including one
        // differing only in letter case, falls through to the default layout.
        if (LR.GetEstimationRScript() == "GeneralizedLeastSquares.R")
        {
            // Generalized least squares keeps the standard coefficient table but uses its own set
            // of summary elements, with AIC, BIC and log-likelihood in place of the R-squared and
            // F-statistic entries.
            AddDiagnosticsMetaGLS(val);
            ((NamedObjectList<MetaBase<MetaElement>>)(object)val.Children).Add((MetaBase<MetaElement>)(object)AddCoefficientsMeta());
        }
        else if (LR.GetEstimationRScript() == "PenalizedRegression.R")
        {
            // Penalized regression gets its own summary and a coefficient table keyed by estimator
            // and step, with no standard error, statistic or p-value columns.
            AddDiagnosticsMetaPLS(val);
            ((NamedObjectList<MetaBase<MetaElement>>)(object)val.Children).Add((MetaBase<MetaElement>)(object)AddCoefficientsMetaPLS());
        }
        else
        {
            // Every other script name gets the R-squared and F-statistic summary together with the
            // standard five-column coefficient table.
            AddDiagnosticsMeta(val);
            ((NamedObjectList<MetaBase<MetaElement>>)(object)val.Children).Add((MetaBase<MetaElement>)(object)AddCoefficientsMeta());
        }
        // Diagnostics is created and attached even when neither check box is set, in which case it
        // has no children.
        MetaObject val2 = new MetaObject("Diagnostics");
        if (LR.TestDiagnosticsCheckBox)
        {
            ((NamedObjectList<MetaBase<MetaElement>>)(object)val2.Children).Add((MetaBase<MetaElement>)(object)AddTestDiagnostics());
        }
        if (LR.FittedAndResidualValuesCheckBox)
        {
            ((NamedObjectList<MetaBase<MetaElement>>)(object)val2.Children).Add((MetaBase<MetaElement>)(object)AddFittedAndResidualValues());
        }
        ((NamedObjectList<MetaBase<MetaElement>>)(object)meta.Referenced).Add((MetaBase<MetaElement>)(object)val);
        ((NamedObjectList<MetaBase<MetaElement>>)(object)meta.Referenced).Add((MetaBase<MetaElement>)(object)val2);
        return meta;
    }

    private MetaObject AddCoefficientsMeta()
    {
        MetaObject val = new MetaObject("Model_Estimates");
        val.AddElement("Estimators", (DataType)8, null);
        val.AddElement("Estimates", (DataType)4, null);
        val.AddElement("Std_Error", (DataType)4, null);
        val.AddElement("T_Statistic", (DataType)4, null);
        val.AddElement("P_Value", (DataType)8, null);
        return val;
    }

    private MetaObject AddCoefficientsMetaPLS()
    {
        MetaObject val = new MetaObject("Model_Estimates");
        val.AddElement("Estimators", (DataType)8, null);
        val.AddElement("Step", (DataType)8, null);
        val.AddElement("Estimates", (DataType)4, null);
        return val;
    }

    private void AddDiagnosticsMeta(MetaObject Summary)
    {
        Summary.AddElement("Number_Of_Coefficients", (DataType)2, null);
        Summary.AddElement("Residual_Standard_Error", (DataType)4, null);
        Summary.AddElement("R_Squared", (DataType)4, null);
        Summary.AddElement("Adj_R_Squared", (DataType)4, null);
        Summary.AddElement("F_Statistic", (DataType)4, null);
        Summary.AddElement("Num_df", (DataType)2, null);
        Summary.AddElement("Den_df", (DataType)4, null);
        Summary.AddElement("P_Value", (DataType)8, null);
    }

    private void AddDiagnosticsMetaGLS(MetaObject Summary)
    {
        Summary.AddElement("Number_Of_Coefficients", (DataType)2, null);
        Summary.AddElement("Residual_Standard_Error", (DataType)4, null);
        Summary.AddElement("AIC", (DataType)4, null);
        Summary.AddElement("BIC", (DataType)4, null);
        Summary.AddElement("Loglikelihood", (DataType)4, null);
        Summary.AddElement("Number_of_Fisher_Scoring_Iterations", (DataType)2, null);
        Summary.AddElement("Num_df", (DataType)4, null);
        Summary.AddElement("Den_df", (DataType)4, null);
    }

    private void AddDiagnosticsMetaPLS(MetaObject Summary)
    {
        Summary.AddElement("Minimum_Lambda", (DataType)4, null);
        Summary.AddElement("Degree of Freedom", (DataType)4, null);
        Summary.AddElement("Residual_Standard_Error", (DataType)4, null);
        Summary.AddElement("R_Squared", (DataType)4, null);
        Summary.AddElement("Dev_Ratio", (DataType)4, null);
        Summary.AddElement("Mean_Squared_Error", (DataType)4, null);
        Summary.AddElement("Mean_Absolute_Error", (DataType)4, null);
    }

    private MetaObject AddFittedAndResidualValues()
    {
        MetaObject val = new MetaObject("Fitted_and_Residuals");
        val.AddElement("Fitted", (DataType)4, null);
        val.AddElement("Residuals", (DataType)4, null);
        return val;
    }

    private MetaObject AddTestDiagnostics()
    {
        // This test-diagnostics table is named Advance_Diagnostics, the same name the GLM builder
        // gives its advanced diagnostics table.
        MetaObject val = new MetaObject("Advance_Diagnostics");
        val.AddElement("Analysis", (DataType)8, null);
        val.AddElement("Observations", (DataType)2, null);
        val.AddElement("R_Squared", (DataType)4, null);
        val.AddElement("RMSE", (DataType)4, null);
        val.AddElement("Mean_Absolute_Error", (DataType)4, null);
        val.AddElement("Mean_Squared_Error", (DataType)4, null);
        val.AddElement("DependentVariable", (DataType)8, null);
        val.AddElement("F_Statistic", (DataType)8, null);
        return val;
    }
}
