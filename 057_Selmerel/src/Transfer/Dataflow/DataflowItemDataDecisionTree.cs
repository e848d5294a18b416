/*
 * Decision-tree classification model item that runs through DecisionTreeTransformationProcessor
 * with a Python script type. Verification runs the base checks, then checks that a dependent
 * variable is set, then the model file path, then parameter ranges, and it stops at the first
 * blocking problem. ActionModified keeps a clone of the dependent field, so a later change to that
 * field's name or expression clears the chosen positive label. SplitPercentage decides which model
 * info tabs are shown.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("DecisionTree")]
public class DataflowItemDataDecisionTree : DataflowItemDataPredictiveModelBase
{
    public readonly List<string> LastColumnValues = new();
    public decimal AlphaParameter;
    public bool CenterBeforeScalingCheckBox;
    public bool ExportTreeCheckBox;

    /// <summary>
    /// Kept as text with the default "None"; verification rejects only the exact string "0".
    /// </summary>
    public string MaxDepth = "None";
    public int MaxFeatures;
    /// <summary>
    /// Text with the default "None"; verification rejects exactly "0" and "1".
    /// </summary>
    public string MaxLeafNodes = "None";

    public decimal MinImpurityDecrease;
    /// <summary>
    /// Defaults to 2; verification rejects 0 and 1.
    /// </summary>
    public int MinSamplesSplit = 2;
    public bool NormalizeCheckBox;
    public int NormalizeRowColumn;
    public bool ScaleToUnitCheckBox;

    /// <summary>
    /// Returns 1 when any included field is a dependent of type String, otherwise 0; excluded
    /// fields never count.
    /// </summary>
    public int IsClassString()
    {
        if (Layout.Meta.Elements.Cast<RecordField>().Where(element => element.IsIncluded)
            .Any(element => element.DataType == DataType.String && element.IsDependent))
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Also writes the answer to Order; the result is true when any included field is marked
    /// ordinal.
    /// </summary>
    public bool OrdinalsExist()
    {
        if (Layout.Meta.Elements.Cast<RecordField>().Any(element => element.IsOrdinal && element.IsIncluded))
        {
            Order = true;
            return true;
        }

        Order = false;
        return false;
    }

    public bool Order { get; set; }


    public MissingValueNumeric MissingValue { get; set; }
    public MissingValueCategorical CategoricalValue { get; set; }
    public NormalizeAlong NormalizeAlong { get; set; }
    public SplitterStrategy SplitterStrategy { get; set; }
    public Criterion Criterion { get; set; }
    public MaxFeaturesType MaxFeatureType { get; set; }
    public AlgorithmType AlgorithmType { get; set; }

    public int PositiveLabelIndex { get; set; } = 0;

    public BaseField? DependentVariableField { get; set; }

    public override int SplitPercentage
    {
        get => base.SplitPercentage;

        set
        {
            // A positive split shows all three tabs, while zero or a negative value leaves only
            // Summary. The array is replaced rather than edited.
            base.SplitPercentage = value;

            ModelInfoTabs = value > 0
                ? new[] { "Summary", "Actual and Predicted", "Advanced Diagnostics" }
                : new[] { "Summary" };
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
                FieldPropertyTypes.IsOrdinal,
                FieldPropertyTypes.Calculation,
                FieldPropertyTypes.IsIncluded
            };
        }
    }

    public override PlotPropertiesBase PlotProperties { get; set; } = new ImageFileProperties();
    public override ModelInfoType ModelType { get; set; } = ModelInfoType.DecisionTree;
    public override string[] ModelInfoTabs { get; set; } =
    {
        "Summary", "Actual and Predicted", "Advanced Diagnostics"
    };

    public override PredictionModelType PredictionModelType { get; set; } = PredictionModelType.DecisionTree;

    public override ModelClassType ModelClassType => ModelClassType.Classification;

    public override ModelScriptType ModelScriptType { get; set; } = ModelScriptType.Python;

    public FilePath ExportTreePath { get; set; } = new FilePath();
    public List<LookupList> ListOfLookup { get; set; } = new();

    public List<string> ColumnList { get; set; } = new();
    public string SelectedColumn { get; set; } = "Select Column";
    public NormalizationTechnique NormalizeTechnique { get; set; } = NormalizationTechnique.L2;

    public string TreePngPath { get; set; } = string.Empty;
    public string PositiveLabel { get; set; } = string.Empty;

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        // Stops when base verification already recorded messages for this item, so the later
        // checks add nothing on top of them.
        if (verifier.Messages.ContainsKey(Name) && verifier.Messages[Name].Count > 0)
        {
            return;
        }

        if (!IsDependentVariableSet())
        {
            verifier.AddError(name, Messages.IsDependentVariableNotSet.Text);
            return;
        }

        VerifyModelFilePath(name, verifier);

        // Only the first failing parameter check is reported, in the order leaf nodes, depth, then
        // minimum samples split.
        var parameterErrorMessage = GetParameterErrorMessage();
        if (parameterErrorMessage != null)
        {
            verifier.AddError(name, parameterErrorMessage);
        }
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new DecisionTreeTransformationProcessor(context, this);
    }

    private string? GetParameterErrorMessage()
    {
        if (MaxLeafNodes is "0" or "1")
        {
            return Messages.MaxLeafValueCannotBeZero.Text;
        }

        if (MaxDepth == "0")
        {
            return Messages.MaxDepthValueCannotBeZero.Text;
        }

        if (MinSamplesSplit is 0 or 1)
        {
            return Messages.DecisionTreeMinSamplesSplitError.Text;
        }

        return null;
    }

    public override void ActionModified(DesignerContext context)
    {
        base.ActionModified(context);

        // A negative index means there is no dependent field, so both the label and the stored
        // clone are cleared.
        if (DependentVariableIndex < 0)
        {
            PositiveLabel = string.Empty;
            DependentVariableField = null;

            return;
        }

        var currentDependentField = Layout.Fields[DependentVariableIndex];

        if (HasDependentVariableChanged())
        {
            PositiveLabel = string.Empty;
        }

        // This clone is taken after the comparison and becomes the baseline that the next call
        // compares against.
        DependentVariableField = currentDependentField.CloneWithXmlSerialization(false);

        return;

        // On the first call the stored clone is null, so the name comparison differs for any
        // non-null name and the label is cleared. A change to either the name or the expression
        // also clears it.
        bool HasDependentVariableChanged()
        {
            return DependentVariableField?.Name != currentDependentField.Name ||
                   DependentVariableField?.Expression != currentDependentField.Expression;
        }
    }
}
