/*
 * Generalized linear model item whose behaviour depends on the family. A binomial family makes it
 * a classification model with a logistic-regression processor and a "Predicted Probabilities" tab;
 * any other family makes it a regression model with the general processor. Verification runs the
 * base checks, then checks for dependent and independent fields, then per-field types, then the
 * model file path, and it returns early on the first blocking failure. The dependent field's type
 * rules come from a family-specific validator that is cached and refreshed whenever FamilyParam is
 * set.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Visualization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("GeneralizedLinearModel")]
public class DataflowItemDataGeneralizedLinearModel : DataflowItemDataPredictiveModelBase
{
    private FamilyParameterDatatypeValidatorBase _familyParamDatatypeValidator;
    /// <summary>
    /// Writing this field directly skips the tab rename and validator refresh that the FamilyParam
    /// setter performs.
    /// </summary>
    public FamilyParameter FamilyParameter;
    public ModelParameter ModelParam;
    public PsuedoRSq PsuedoRSqType;
    public bool ReportProbabilitiesCheckBox { get; set; } = true;
    public bool ReportValuesCheckBox { get; set; } = true;
    public bool TestDiagnosticsCheckBox { get; set; } = true;
    public bool ReportAdvancedDiagnosticsCheckBox { get; set; } = true;


    public override PlotPropertiesBase PlotProperties { get; set; } = new ScatterWithLineProperties();
    public override ModelInfoType ModelType { get; set; } = ModelInfoType.GeneralizedLinearModel;
    public override string[] ModelInfoTabs { get; set; } =
    {
        "Summary", "Fitted and Residuals", "Advanced Diagnostics"
    };

    public DataflowItemDataGeneralizedLinearModel() => Layout = new RecordLayout();

    public override PredictionModelType PredictionModelType { get; set; } = PredictionModelType.GeneralizedLinearModel;

    public override ModelScriptType ModelScriptType { get; set; }

    public FamilyParameter FamilyParam
    {
        get => FamilyParameter;
        set
        {
            FamilyParameter = value;

            // Edits element 1 of the current tabs array in place, so ModelInfoTabs must hold at
            // least two entries when the family is set; the default holds three.
            if (value == FamilyParameter.Binomial)
            {
                ModelInfoTabs[1] = "Predicted Probabilities";
            }
            else
            {
                ModelInfoTabs[1] = "Fitted and Residuals";
            }

            // Refreshed after the family changes, so the next Verify checks the dependent field
            // against the new family.
            _familyParamDatatypeValidator = FamilyParameterDatatypeValidatorBase.GetValidator(this);
        }
    }

    public override FieldPropertyTypes[] SupportedFieldProperties
    {
        get
        {
            return new[]
            {
                FieldPropertyTypes.Name,
                FieldPropertyTypes.DataType,
                FieldPropertyTypes.IsDependent,
                FieldPropertyTypes.IsCategorical,
                FieldPropertyTypes.Calculation,
                FieldPropertyTypes.IsIncluded
            };
        }
    }

    public override ModelClassType ModelClassType => GetModelType();

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        // Stops when base verification already recorded messages for this item, so the checks
        // below don't add to them.
        if (verifier.Messages.ContainsKey(Name) && verifier.Messages[Name].Count > 0)
        {
            return;
        }

        if (!IsDependentVariableSet())
        {
            verifier.AddError(name, Messages.IsDependentVariableNotSet.Text);
            return;
        }

        if (ContainsNoIndependentField())
        {
            verifier.AddError(name, Messages.InDependentShouldBeThere.Text);
            return;
        }

        foreach (RecordField field in Layout.Fields)
        {
            if (field.IsIncluded)
            {
                if (field.IsDependent)
                {
                    // The dependent field is checked by the family validator; if FamilyParam was
                    // never set, the validator for the current family is picked here.
                    ValidateDependentDataTypeWithFamilyParams(name, verifier, field);
                }
                else
                {
                    ValidateInDependentDataType(name, verifier, field);
                }
            }
        }

        VerifyModelFilePath(name, verifier);
    }

    private ModelClassType GetModelType()
    {
        if (FamilyParam == FamilyParameter.Binomial)
        {
            return ModelClassType.Classification;
        }

        return ModelClassType.Regression;
    }

    public bool ContainsNoIndependentField()
    {
        // Counts every layout field, included or not. The result is true only with exactly one
        // field, so a layout with one included and one excluded field returns false.
        return Layout.Fields.Count == 1;
    }

    private void ValidateDependentDataTypeWithFamilyParams(string name, FlowDocumentVerifier verifier, RecordField item)
    {
        // Cached after first use; only the FamilyParam setter replaces it.
        _familyParamDatatypeValidator ??= FamilyParameterDatatypeValidatorBase.GetValidator(this);
        _familyParamDatatypeValidator.Validate(name, verifier, item);
    }

    private void ValidateInDependentDataType(string name, FlowDocumentVerifier verifier, RecordField item)
    {
        // Independent fields accept numeric, String, Boolean and Date types; any other type adds
        // one error for that field.
        if (!IsNumericField(item) && item.DataType != DataType.String && item.DataType != DataType.Boolean && item.DataType != DataType.Date)
        {
            verifier.AddError(name, string.Format(Messages.InDependentVariableShouldBeNumericOrBoolean.Text));
        }
    }

    /// <summary>
    /// The field at DependentVariableIndex passes when it is numeric or Boolean; the index must
    /// point into Layout.Fields.
    /// </summary>
    public bool ValidateDependentDataType()
    {
        return IsNumericField((RecordField)Layout.Fields[DependentVariableIndex]) ||
            Layout.Fields[DependentVariableIndex].DataType == DataType.Boolean;
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        if (FamilyParam == FamilyParameter.Binomial)
        {
            return new GeneralizedLinearModelTransformationProcessorLogisticRegression(context, this);
        }
        return new GeneralizedLinearModelTransformationProcessor(context, this);
    }
}
