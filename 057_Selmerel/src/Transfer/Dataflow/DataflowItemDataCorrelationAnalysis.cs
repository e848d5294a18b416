/*
 * Correlation analysis item that runs through CorrelationAnalysisTransformationProcessor. It
 * starts with a heat-map plot, a Summary tab and mean replacement for nulls. It raises two
 * base-class checking flags: one at construction and the other on each Verify call, before base
 * verification runs. Changing previewType also rebuilds MetaBuilder.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("CorrelationAnalysis")]
public class DataflowItemDataCorrelationAnalysis : DataflowItemDataAnalytics, ISupportsVisualization, ISupportsHTMLRendering, ISupportsModelInfo
{
    private StatsPreviewType _previewType;
    public CorrelationType CorrelationType;
    public MethodType MethodType;
    public string TempFilePath { get; set; } = string.Empty;
    public string FileExtension { get; set; } = "html";
    public PlotPropertiesBase PlotProperties { get; set; } = new HeatMapProperties();

    public FilePath SavePlotPath { get; set; } = new();

    public string[] ModelInfoTabs { get; set; } = { "Summary" };

    /// <summary>
    /// Mean is used for null handling until another treatment is chosen.
    /// </summary>
    public TreatmentOfNull TreatmentOfNull = TreatmentOfNull.Mean;

    public List<LookupList> ListOfLookup { get; } = new();

    public List<string> ColumnList { get; } = new();
    /// <summary>
    /// Starts as the literal "Select Column" rather than the name of a column.
    /// </summary>
    public string SelectedColumn { get; set; } = "Select Column";

    public DataflowItemDataCorrelationAnalysis()
    {
        Layout = new RecordLayout();
        _checkForNumericAndString = true;
    }


    public bool SavePlotCheckBox { get; set; }
    public bool SortInput { get; set; }

    public StatsPreviewType previewType
    {
        get => _previewType;
        set
        {
            _previewType = value;
            // Set after the value is stored, so the builder is picked for the new preview type.
            MetaBuilder = MetaBuilderBase.GetMetaBuilder(this);
        }
    }
    public ModelInfoType ModelType { get; set; }
    public bool Order { get; set; }
    public override FlowActionTemplateType TemplateType { get => FlowActionTemplateType.PreAnalyticsTesting; }
    public bool DefaultOrdinals { get; set; }


    /// <summary>
    /// Unlike the contingency table, fields here also expose ordinal and inclusion flags.
    /// </summary>
    public override FieldPropertyTypes[] SupportedFieldProperties
    {
        get
        {
            return new[]{
                     FieldPropertyTypes.Name,
                     FieldPropertyTypes.DataType,
                     FieldPropertyTypes.IsOrdinal,
                     FieldPropertyTypes.Calculation,
                     FieldPropertyTypes.IsIncluded
                };
        }
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new CorrelationAnalysisTransformationProcessor(context, this);
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        // Raised before base.Verify and never cleared here, so it stays set for every later
        // verification of this item.
        _checkforNumeric = true;
        base.Verify(name, verifier);
    }
}
