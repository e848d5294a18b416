/*
 * Holds the settings of an AutoML analytics step: model saving, plot output, ranking metrics,
 * split and limits. The dependent variable is kept as the IsDependent flag on layout fields;
 * DependentVariableIndex and DependentVariableName read and write through that flag.
 * ActionModified keeps a cloned copy of the dependent field and clears PositiveLabel when that
 * field's name or expression changes. CreateProcessor hands the settings to
 * AutoMLTransformationProcessor.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.AnalyticsWorkbench;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("AutoML")]
public class DataflowItemDataAutoML : DataflowItemDataAnalytics,
    INeedsDependentVariable,
    ISupportsVisualization,
    ISupportsHTMLRendering,
    ISupportsModelInfo,
    ISupportsChampionModel,
    ISavesModelFile,
    ISupportsPrediction
{
    private StatsPreviewType _PreviewType;
    public string TempFilePath { get; set; } = string.Empty;

    public string FileExtension { get; set; } = ".html";

    public string ROCPngPath { get; set; } = string.Empty;

    public PlotPropertiesBase PlotProperties { get; set; } = new BarProperties();

    public FilePath SavePlotPath { get; set; } = new FilePath();

    public ModelInfoType ModelType { get; set; } = ModelInfoType.AutoML;

    public string PositiveLabel = string.Empty;
    public int PositiveLabelIndex { get; set; }

    public string[] ModelInfoTabs { get; set; } = new[] { "Summary", "More Details" };

    [Parameterize(ParameterGroupLocalizable.SettingsParameters)]
    public FilePath SaveModelPath { get; set; } = new FilePath();

    public ModelRankingClassificationMetric modelClassificationMetric { get; set; } = ModelRankingClassificationMetric.F1;
    public PredictionModelType PredictionModelType { get; set; } = PredictionModelType.AutoML;

    public ModelScriptType ModelScriptType { get; set; } = ModelScriptType.NoScript;

    public decimal SplitPercentage = 30;
    public decimal maximumModels = 5;

    /// <summary>
    /// The layout is created here because the dependent-variable properties read Layout.Fields.
    /// </summary>
    public DataflowItemDataAutoML()
    {
        Layout = new RecordLayout();
    }

    /// <summary>
    /// Each set fetches a fresh meta builder from MetaBuilderBase for this instance.
    /// </summary>
    public StatsPreviewType previewType
    {
        get => _PreviewType;
        set
        {
            _PreviewType = value;
            MetaBuilder = MetaBuilderBase.GetMetaBuilder(this);
        }
    }

    public bool SavePlotCheckBox { get; set; } = false;
    public bool SortInput { get; set; } = false;
    public AutoMLAlgorithmType algorithmType { get; set; }

    public MissingValueNumeric missingValue { get; set; }

    public MissingValueCategorical categoricalValue { get; set; }

    public ModelRankingRegressionMetric modelRankingRegressionMetric { get; set; }
    public bool removeOutlier { get; set; }

    public bool treatMentOfNullValues { get; set; } = false;
    public bool timeSeriesOutlier { get; set; } = false;
    public BaseField DependentVariableField { get; set; }

    public override FieldPropertyTypes[] SupportedFieldProperties => new FieldPropertyTypes[]
        {
            FieldPropertyTypes.Name,
            FieldPropertyTypes.DataType,
            FieldPropertyTypes.IsDependent,
            FieldPropertyTypes.IsCategorical,
            FieldPropertyTypes.IsOrdinal,
            FieldPropertyTypes.Calculation
        };

    public int NoofObservation { get; set; }

    /// <summary>
    /// The getter returns the last field flagged IsDependent, or -1 if none is. The setter clears
    /// every flag and then flags the field at value only if it is in range, so -1 leaves no
    /// dependent. Example: fields x, y, z with value 1 flags y alone, and the getter then returns
    /// 1.
    /// </summary>
    public int DependentVariableIndex
    {
        get => Layout.Fields.Cast<BaseField>().ToArray().LastIndexOf(x => x.IsDependent);
        set
        {
            Layout.Fields.Cast<BaseField>().ToArray().ForEach(x => x.IsDependent = false);

            if (value > -1 && value < Layout.Fields.Count)
            {
                Layout.Fields[value].IsDependent = true;
            }
        }
    }

    /// <summary>
    /// The getter is empty when no field is flagged. The setter finds the first exact,
    /// case-sensitive name match; an unknown name gives index -1 and clears every flag.
    /// </summary>
    public string DependentVariableName
    {
        get
        {
            return DependentVariableIndex > -1 && DependentVariableIndex < Layout.Fields.Count
                ? Layout.Fields[DependentVariableIndex].Name
                : String.Empty;
        }
        set => DependentVariableIndex = Layout.Fields.Cast<BaseField>().ToArray()
            .IndexOf(x => x.Name.Equals(value));
    }

    public bool IsChampionModel { get; set; } = false;

    public bool SaveModelCheckBox { get; set; } = false;

    /// <summary>
    /// This method returns name of the dependent variable, as in this.Layout.
    /// </summary>
    public string GetDependentVariable()
    {
        // Returns the first field that is flagged dependent and typed Integer, String, Boolean or
        // Real; any other type is ignored and the result stays empty.
        var dependentVariableName = string.Empty;

        foreach (RecordField element in Layout.Meta.Elements)
        {
            var fieldDataType = element.DataType;
            if (fieldDataType is DataType.Integer or DataType.String or DataType.Boolean or
                DataType.Real && element.IsDependent)
            {
                dependentVariableName = element.Name;
                break;
            }
        }

        return dependentVariableName;
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new AutoMLTransformationProcessor(context, this);
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        if (verifier.Messages.ContainsKey(Name))
        {
            var count = verifier.Messages[Name].Count;
            if (count > 0)
                return;
        }
    }

    /// <summary>
    /// With no dependent field, the saved snapshot and PositiveLabel are cleared. Otherwise
    /// PositiveLabel is cleared only if the name or expression differ from the snapshot. Example:
    /// renaming the dependent field from y to z clears the label and stores a clone of z.
    /// </summary>
    public override void ActionModified(DesignerContext context)
    {
        base.ActionModified(context);

        if (DependentVariableIndex < 0)
        {
            PositiveLabel = string.Empty;
            DependentVariableField = null;
            return;
        }

        var currentDependentField = Layout.Fields[DependentVariableIndex];
        
        bool HasDependentVariableChanged()
        {
            return DependentVariableField?.Name != currentDependentField.Name ||
                   DependentVariableField?.Expression != currentDependentField.Expression;
        }

        if (HasDependentVariableChanged())
        {
            PositiveLabel = String.Empty;
        }

        // An XML-serialized clone keeps the snapshot separate from later edits to the live field,
        // so the next comparison sees those edits.
        DependentVariableField = currentDependentField.CloneWithXmlSerialization();
    }
}
