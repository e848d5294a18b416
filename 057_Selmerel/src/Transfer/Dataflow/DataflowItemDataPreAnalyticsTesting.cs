/*
 * Configures a pre-analytics testing step with four result tabs: heteroscedasticity,
 * multicollinearity, outlier and normality. It shows a histogram plot. The dependent variable is
 * not stored separately; it is read from and written to the IsDependent flags of the layout
 * fields, by index or by name. Verification warns when fewer than three inputs are present and
 * adds errors for a missing or invalid dependent variable. Unlike the other checks, these checks
 * do not stop at the first problem, so several can be reported together.
 */
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("PreAnalyticsTesting")]
public class DataflowItemDataPreAnalyticsTesting : DataflowItemDataAnalytics, INeedsDependentVariable, 
    ISupportsModelInfo, ISupportsHTMLRendering, ISupportsVisualization
{
    public ModelInfoType ModelType { get; set; } = ModelInfoType.PreAnalyticsTesting;
    public string[] ModelInfoTabs { get; set; } = 
    [
        "Heteroscedasticity",
        "Multicollinearity Detection",
        "Outlier Detection",
        "Normality Detection"
    ];
    public PlotPropertiesBase PlotProperties { get; set; } = new HistogramProperties();

    public string TempFilePath { get; set; } = string.Empty;
    public string FileExtension { get; set; } = "html";
    public FilePath SavePlotPath { get; set; } = new FilePath();
    public int NumberOfBins;
    public bool IsWidthDefined;
    public int Height;
    public bool IsCumulative;
    public bool IsContinuous;
    public bool IsAutoBins = true;
    public BinningMethod BinningMethod = BinningMethod.None;

    private StatsPreviewType _previewType;
    public bool SavePlotCheckBox { get; set; }
    public bool SortInput { get; set; }

    public DataflowItemDataPreAnalyticsTesting()
    {
        // Starts with an empty record layout and turns on the base class's numeric-field checking
        // flag.
        Layout = new RecordLayout();
        _checkforNumeric = true;
    }

    /// <summary>
    /// The getter returns the last field flagged dependent. For example, with fields A,
    /// B(dependent) and C(dependent) it returns 2. When no field is flagged, the result is
    /// negative.
    /// </summary>
    public int DependentVariableIndex
    {
        get => Layout.Fields.Cast<BaseField>().LastIndexOf(x => x.IsDependent);
        set
        {
            // The setter clears every flag first, so at most one field stays dependent. An index
            // outside the field range leaves no field dependent.
            Layout.Fields.Cast<BaseField>().ForEach(x => x.IsDependent = false);
            if (value > -1 && value < Layout.Fields.Count)
            {
                Layout.Fields[value].IsDependent = true;
            }
        }
    }

    public string DependentVariableName
    {
        get => DependentVariableIndex > -1 && DependentVariableIndex < Layout.Fields.Count
            ? Layout.Fields[DependentVariableIndex].Name
            : string.Empty;
        // Looks up the field by exact name and assigns its index. A name with no match clears the
        // dependent flag from every field.
        set => DependentVariableIndex = Layout.Fields.Cast<BaseField>().IndexOf(x => x.Name.Equals(value));
    }

    /// <summary>
    /// Hides the base preview type. Every assignment rebuilds MetaBuilder so that it matches the
    /// new preview mode.
    /// </summary>
    public new StatsPreviewType previewType
    {
        get => _previewType;
        set
        {
            _previewType = value;
            MetaBuilder = MetaBuilderBase.GetMetaBuilder(this);
        }
    }

    public override FieldPropertyTypes[] SupportedFieldProperties
    {
        get
        {
            return
            [
                FieldPropertyTypes.Name,
                FieldPropertyTypes.DataType,
                FieldPropertyTypes.IsDependent,
                FieldPropertyTypes.Calculation
            ];
        }
    }

    public override FlowActionTemplateType TemplateType
    {
        get { return FlowActionTemplateType.PreAnalyticsTesting; }
    }

    /// <summary>
    /// At least three fields are required, the same threshold that Verify warns about below.
    /// </summary>
    protected override int MinimumRequiredFields => 3;

    public bool IsDependentVariableSet()
    {
        return DependentVariableIndex > -1;
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new PreAnalyticsTestingTransformationProcessor(context, this);
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        if (verifier.Messages.ContainsKey(Name))
        {
            var messages = verifier.Messages[Name].Count;
            if (messages > 0)
            {
                return;
            }
        }

        // Counts the elements of the first referenced display object. Fewer than three produces a
        // message rather than an error.
        var inputs = DisplayMeta.GetReferencedAt(0).Elements;
        if (inputs.Count < 3)
        {
            verifier.AddMessage(Name,
                Selmerel.Localization.Localizable.Messages.PreAnalyticsTestingLessThanThreeTerms.Text);
        }

        // These checks do not return after adding an error, so both dependent-variable errors can
        // appear together.
        if (!IsDependentVariableSet())
        {
            verifier.AddError(name, Selmerel.Localization.Localizable.Messages.IsDependentVariableNotSet.Text);
        }

        if (!IsDependentDatatypeValid(out string error))
        {
            verifier.AddError(name, error);
        }
    }
}
