/*
 * Contingency-table analytics item that creates a ContingencyTableTransformationProcessor at run
 * time and starts with a tree plot, a single Summary tab and an html file extension. Setting
 * previewType also rebuilds MetaBuilder from the item's updated state. Verification requires every
 * included field to be numeric, string or boolean.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Visualization;
using RecordField = Selmerel.Transfer.RecordField;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("ContingencyTable")]
public class DataflowItemDataContingencyTable: DataflowItemDataAnalytics, ISupportsVisualization, ISupportsHTMLRendering, ISupportsModelInfo, ISupportsDataSource
{
    private StatsPreviewType _previewType;
    public ContingencyType ContingencyType;
    public MarginType MarginType;
    public ModelInfoType ModelType { get; set; } = ModelInfoType.ContingencyTable;
    public string[] ModelInfoTabs { get; set; } = { "Summary" };
    public PlotPropertiesBase PlotProperties { get; set; } = new TreeProperties();
    public string TempFilePath { get; set; } = string.Empty;
    public string FileExtension { get; set; } = "html";

    public FilePath SavePlotPath { get; set; } = new();

    public DataflowItemDataContingencyTable() => Layout = new RecordLayout();


    public bool SavePlotCheckBox { get; set; }
    public bool SortInput { get; set; }
    public string? SourceName { get; set; }

    public StatsPreviewType previewType
    {
        get => _previewType;
        set
        {
            _previewType = value;
            // Runs after the new value is stored, so the builder is chosen for the updated preview
            // type.
            MetaBuilder = MetaBuilderBase.GetMetaBuilder(this);
        }
    }
    public override FlowActionTemplateType TemplateType { get => FlowActionTemplateType.PreAnalyticsTesting; }

    protected override int MinimumRequiredFields { get { return 1; } }

    /// <summary>
    /// Fields of this item expose only name, data type and calculation; a new array is returned on
    /// each read.
    /// </summary>
    public override FieldPropertyTypes[] SupportedFieldProperties
    {
        get
        {
            return new[]{
                     FieldPropertyTypes.Name,
                     FieldPropertyTypes.DataType,
                     FieldPropertyTypes.Calculation
                };
        }
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new ContingencyTableTransformationProcessor(context, this);
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        // If base verification already recorded messages for this item, the field type checks are
        // skipped so that only those messages are reported.
        if (verifier.Messages.ContainsKey(Name) && verifier.Messages[Name].Count > 0)
        {
            return;
        }

        foreach (RecordField field in Layout.Fields)
        {
            if (field.IsIncluded)
            {
                ValidateFieldDataType(name, verifier, field);
            }
        }
    }

    private void ValidateFieldDataType(string name, FlowDocumentVerifier verifier, RecordField item)
    {
        // Any numeric type passes through IsNumericField; besides that only String and Boolean are
        // allowed, so a Date field, for example, adds one error for that field.
        if (!IsNumericField(item) && item.DataType != DataType.String && item.DataType != DataType.Boolean)
        {
            verifier.AddError(name, string.Format(Messages.FieldShouldBeNumericStringOrBoolean.Text, name));
        }
    }
}
