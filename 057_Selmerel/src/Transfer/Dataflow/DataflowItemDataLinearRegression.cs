/*
 * Configures a linear regression dataflow step that runs as an R script by default. It supports
 * several estimation modes: ordinary, generalized, penalized and weighted least squares. Each mode
 * is mapped to an R script file by GetEstimationRScript. When the designer modifies the step,
 * ActionModified re-checks the covariate field against the current layout. Verify checks the
 * settings in a fixed order and stops at the first failure. Processing is handed to
 * LinearRegressionTransformationProcessor, which receives this object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Visualization;
using static Selmerel.Core.EnumExtensions;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("LinearRegression")]
public class DataflowItemDataLinearRegression : DataflowItemDataPredictiveModelBase
{
    public override ModelScriptType ModelScriptType { get; set; } = ModelScriptType.R;
    public StandardErrorType ErrorType { get; set; }
    public GlsMethodType MethodType { get; set; }
    public ShrinkageType ShrinkageType { get; set; }
    public WeightType WeightType { get; set; } = WeightType.VarExp;
    public bool SuppressInterceptCheckBox { get; set; } = false;
    public bool TestDiagnosticsCheckBox { get; set; } = true;
    public bool FittedAndResidualValuesCheckBox { get; set; } = true;
    public string CovariateField { get; set; }
    /// <summary>
    /// Holds the text values "AUTO" and "0" as the defaults; they are stored as strings, not
    /// numbers.
    /// </summary>
    public string TuningParam { get; set; } = "AUTO";
    public string Alpha { get; set; } = "0";

    public override FieldPropertyTypes[] SupportedFieldProperties
    {
        get
        {
            return
            [
                FieldPropertyTypes.Name,
                FieldPropertyTypes.DataType,
                FieldPropertyTypes.IsDependent,
                FieldPropertyTypes.IsCategorical,
                FieldPropertyTypes.Calculation,
                FieldPropertyTypes.IsIncluded
            ];
        }
    }

    public override PlotPropertiesBase PlotProperties { get; set; } = new ScatterWithLineProperties();
    public override ModelInfoType ModelType { get; set; } = ModelInfoType.LinearRegression;
    public override string[] ModelInfoTabs { get; set; } = ["Summary", "Fitted and Residuals", "Advanced Diagnostics"];
    public override PredictionModelType PredictionModelType { get; set; } = PredictionModelType.LinearRegression;

    public override ModelClassType ModelClassType
    {
        get { return ModelClassType.Regression; }
    }

    /// <summary>
    /// The base class runs first, so SetCovariate sees the layout as the base class left it.
    /// </summary>
    public override void ActionModified(DesignerContext context)
    {
        base.ActionModified(context);
        SetCovariate();
    }

    /// <summary>
    /// Keeps CovariateField when it still names a field in the layout meta. Otherwise it falls back
    /// to the first layout field, or to null when the layout is empty. For example, with fields X,
    /// Y, Z and a covariate of "W", the covariate becomes "X".
    /// </summary>
    public void SetCovariate()
    {
        foreach (var field in GetAllFields())
        {
            // GetAllFields yields field names, so the cast matches the stored covariate by name.
            if (CovariateField == field as string)
            {
                return;
            }
        }

        if (Layout.Fields.Count != 0)
        {
            CovariateField = Layout.Fields[0].Name;
        }
        else
        {
            CovariateField = null;
        }
    }

    /// <summary>
    /// Each check returns right after it adds its error, so at most one error from this method is
    /// reported per run.
    /// </summary>
    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        // Stops when the base verification has already recorded messages for this item.
        if (verifier.Messages.ContainsKey(Name) && verifier.Messages[Name].Count > 0)
        {
            return;
        }

        // Generalized least squares with no weighting needs a covariate, so an empty covariate is
        // rejected here.
        if (WeightType == WeightType.None && string.IsNullOrEmpty(CovariateField) &&
            ErrorType == StandardErrorType.GeneralizedLeastSquare)
        {
            verifier.AddError(name, Localization.Localizable.Messages.LinearRegressionCovariateRequired1.Text);
            return;
        }

        // The same rule, for generalized least squares with no weighting, also requires the
        // covariate to be numeric. The same message is reused.
        if (WeightType == WeightType.None && !DataflowItemDataAnalytics.IsNumericField(Layout.Fields[CovariateField, true]) &&
            ErrorType == StandardErrorType.GeneralizedLeastSquare)
        {
            verifier.AddError(name, Localization.Localizable.Messages.LinearRegressionCovariateRequired1.Text);
            return;
        }

        if (!IsDependentVariableSet())
        {
            verifier.AddError(name, Localization.Localizable.Messages.IsDependentVariableNotSet.Text);
            return;
        }

        if (!IsDependentDatatypeValid(out string error))
        {
            verifier.AddError(name, error);
            return;
        }

        if (!IsCategoricalVariableValid())
        {
            verifier.AddError(name, Selmerel.Localization.Localizable.Messages.AtleastOneNumericIndependentVariable.Text);
            return;
        }

        if (!IsIndependentDatatypeValid(out error))
        {
            verifier.AddError(name, error);
            return;
        }

        // The model file path is checked only after all the field checks have passed.
        VerifyModelFilePath(name, verifier);
    }

    /// <summary>
    /// Returns the names of meta elements that are numeric and not marked categorical.
    /// </summary>
    public object[] GetNumericFields()
    {
        return Layout.Meta.Elements.Cast<BaseField>().Where(x => IsNumericField(x) && !x.IsCategorical)
            .Select(x => x.Name).ToArray();
    }

    public IEnumerable GetAllFields()
    {
        return Layout.Meta.Elements.Cast<BaseField>().Select(x => x.Name);
    }

    /// <summary>
    /// Maps the error type to an R script file name. An error type not listed here falls through to
    /// the ordinary least squares script.
    /// </summary>
    public string GetEstimationRScript()
    {
        switch (ErrorType)
        {
            case StandardErrorType.OrdinaryLeastSquare:
                return "OrdinaryLeastSquare.R";
            case StandardErrorType.GeneralizedLeastSquare:
                return "GeneralizedLeastSquares.R";
            case StandardErrorType.PenalizedLeastSquare:
                return "PenalizedRegression.R";
            case StandardErrorType.WeightedLeastSquare:
                return "WeightedLinearRegression.R";
        }

        // default to OLS
        return "OrdinaryLeastSquare.R";
    }

    public override IProcessor CreateProcessor(
        DataflowRuntimeContext context)
    {
        return new LinearRegressionTransformationProcessor(context, this);
    }
}
