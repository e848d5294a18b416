/*
 * Describes the output of a generalized linear model step as metadata objects. AddOutbound always
 * builds an "Output" object that holds the summary statistics as direct elements plus a
 * Model_Estimates child table. It then builds a "Diagnostics" object whose child tables depend on
 * four report flags read from the item data. Both objects are appended to the referenced list of
 * the meta passed in, after anything the caller already added there. Through BuildDisplayMeta in
 * the base class, that list ends up as Input, Output, Diagnostics in that order.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow.Data_Science;

internal class GeneralizedLinearModelMetaBuilder : MetaBuilderBase
{
    /// <summary>
    /// Reinterprets the shared ItemData as the GLM-specific item; GetMetaBuilder creates this
    /// builder only for that item type, so the cast holds for every instance it returns.
    /// </summary>
    private DataflowItemDataGeneralizedLinearModel GLM => (DataflowItemDataGeneralizedLinearModel)(object)ItemData;

    public GeneralizedLinearModelMetaBuilder(DataflowItemDataMultiGroupTransformation itemData) : base(itemData)
    {
    }

    public override MetaObject AddOutbound(MetaObject meta)
    {
        MetaObject val = new MetaObject("Output");
        // The summary statistics become elements of Output itself, while the tables below are
        // added as children, so Output carries both kinds of entry.
        AddSummaryElements(val);
        ((NamedObjectList<MetaBase<MetaElement>>)(object)val.Children).Add((MetaBase<MetaElement>)(object)AddModelEstimates());
        // Diagnostics is created and attached even when all four flags are off, in which case it
        // has no children.
        MetaObject val2 = new MetaObject("Diagnostics");
        // Children are added in flag order: probabilities, fitted values, test diagnostics, then
        // advanced diagnostics. With only the last two flags set, Diagnostics holds
        // Test_Diagnostics then Advance_Diagnostics.
        if (GLM.ReportProbabilitiesCheckBox)
        {
            ((NamedObjectList<MetaBase<MetaElement>>)(object)val2.Children).Add((MetaBase<MetaElement>)(object)AddProbabilities());
        }
        if (GLM.ReportValuesCheckBox)
        {
            ((NamedObjectList<MetaBase<MetaElement>>)(object)val2.Children).Add((MetaBase<MetaElement>)(object)AddValueElements());
        }
        if (GLM.TestDiagnosticsCheckBox)
        {
            ((NamedObjectList<MetaBase<MetaElement>>)(object)val2.Children).Add((MetaBase<MetaElement>)(object)AddTestDiagnostics());
        }
        if (GLM.ReportAdvancedDiagnosticsCheckBox)
        {
            ((NamedObjectList<MetaBase<MetaElement>>)(object)val2.Children).Add((MetaBase<MetaElement>)(object)AddDiagnosticsMeta());
        }
        ((NamedObjectList<MetaBase<MetaElement>>)(object)meta.Referenced).Add((MetaBase<MetaElement>)(object)val);
        ((NamedObjectList<MetaBase<MetaElement>>)(object)meta.Referenced).Add((MetaBase<MetaElement>)(object)val2);
        return meta;
    }

    private MetaObject AddModelEstimates()
    {
        MetaObject val = new MetaObject("Model_Estimates");
        val.AddElement("Estimators", (DataType)8, null);
        val.AddElement("Estimates", (DataType)4, null);
        val.AddElement("Std_Error", (DataType)4, null);
        val.AddElement("Z_Statistic", (DataType)4, null);
        val.AddElement("P_Value", (DataType)8, null);
        // Odds ratio and marginal columns are added only for the Logit and Probit parameters; any
        // other ModelParam yields just the five base columns.
        if (GLM.ModelParam == ModelParameter.Logit || GLM.ModelParam == ModelParameter.Probit)
        {
            val.AddElement("Odds_Ratio", (DataType)4, null);
            val.AddElement("Marginal", (DataType)4, null);
        }
        return val;
    }

    private MetaObject AddDiagnosticsMeta()
    {
        MetaObject val = new MetaObject("Advance_Diagnostics");
        val.AddElement("Test_Name", (DataType)8, null);
        val.AddElement("X_Squared", (DataType)4, null);
        val.AddElement("Degree of Freedom", (DataType)2, null);
        val.AddElement("P_Value", (DataType)8, null);
        val.AddElement("LogLik", (DataType)4, null);
        return val;
    }

    private void AddSummaryElements(MetaObject Summary)
    {
        Summary.AddElement("Dispersion_Parameter", (DataType)4, null);
        Summary.AddElement("Residual_Deviance", (DataType)4, null);
        Summary.AddElement("Null_Deviance", (DataType)4, null);
        Summary.AddElement("Akaike_Information_Criterion", (DataType)4, null);
        Summary.AddElement("Number_of_Fisher_Scoring_Iterations", (DataType)2, null);
        Summary.AddElement("Psuedo_R_Squared", (DataType)4, null);
    }

    private MetaObject AddValueElements()
    {
        MetaObject val = new MetaObject("Fitted_and_Residuals");
        val.AddElement("Y_Value", (DataType)4, null);
        val.AddElement("Fitted", (DataType)4, null);
        val.AddElement("Residuals", (DataType)4, null);
        return val;
    }

    private MetaObject AddProbabilities()
    {
        MetaObject val = new MetaObject("Probability");
        // Y_Value here uses type code 8, like Estimators, whereas Fitted_and_Residuals declares
        // its Y_Value with code 4, so the two tables do not share one column type.
        val.AddElement("Y_Value", (DataType)8, null);
        val.AddElement("Predicted_Probability", (DataType)4, null);
        return val;
    }

    private MetaObject AddTestDiagnostics()
    {
        MetaObject val = new MetaObject("Test_Diagnostics");
        val.AddElement("RMSE", (DataType)4, null);
        val.AddElement("R_Squared", (DataType)4, null);
        val.AddElement("Mean_Absolute_Error", (DataType)4, null);
        val.AddElement("Mean_Squared_Error", (DataType)4, null);
        return val;
    }
}
