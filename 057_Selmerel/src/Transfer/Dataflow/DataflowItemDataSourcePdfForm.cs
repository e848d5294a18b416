/*
 * Reads a PDF form as a source that yields exactly one record. The item keeps its path in
 * FilePathResolved, builds a RecordLayout with PdfFormLayoutBuilder and creates a PdfFormReader.
 * On Open, the reader fills a single Record through PdfFormFieldProcessor and holds it. The first
 * ReadNextRecord returns that record, and every later call returns null.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("PdfFormSource")]
public class DataflowItemDataSourcePdfForm : DataflowItemDataSourceFile, IPdfFormItemData, IHasVirtualModelEntityType
{
    public FilePath FilePathResolved { get; set; } = new FilePath();

    public EncryptedString OwnerPassword { get; set; } = new EncryptedString();

    public DataflowItemDataSourcePdfForm()
    {
        Layout = new RecordLayout();
    }

    /// <summary>
    /// The resolved form path is appended after the base class paths.
    /// </summary>
    public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat(new[] { FilePathResolved });

    public override FieldPropertyTypes[] SupportedFieldProperties =>
    [
        FieldPropertyTypes.Name, FieldPropertyTypes.DataType, FieldPropertyTypes.Description
    ];

    public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.PDF;

    /// <summary>
    /// Both accessors go through FilePathResolved, so the string path and the FilePath object
    /// cannot drift apart.
    /// </summary>
    public override string FilePath
    {
        get => FilePathResolved.UncPath;
        set => FilePathResolved.SetPath(value);
    }

    public bool UseUtf8Encoding { get; set; }

    protected override IProcessor CreateFileReader(DataflowRuntimeContext context)
    {
        return new PdfFormReader(this, FilePath, context);
    }

    /// <summary>
    /// The mode argument is ignored; every call rebuilds the layout from the form file.
    /// </summary>
    public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
    {
        var layoutBuilder = new PdfFormLayoutBuilder(this, FilePath);
        Layout = (RecordLayout)layoutBuilder.Build(context);
    }
}

/// <summary>
/// Open must run before ReadNextRecord, since the record is only built there; calling Open again
/// rereads the file and makes one more record available.
/// </summary>
internal class PdfFormReader : BaseReader
{
    private readonly string FilePath;
    private readonly DataflowItemDataSourcePdfForm ItemData;
    private Record DataRecord;

    public PdfFormReader(DataflowItemDataSourcePdfForm itemData, string filePath, IFlowRuntimeContext context)
        : base(itemData.Layout, context)
    {
        FilePath = filePath;
        ItemData = itemData;
    }

    public override void Open()
    {
        DataRecord = ReadFile();
    }

    private Record ReadFile()
    {
        var fieldProcessor = new PdfFormFieldProcessor(ItemData, FilePath);

        // The record is shaped by the layout handed to the base constructor when this reader was
        // created.
        var record = new Record(Layout);
        fieldProcessor.FillRecord(record, Context);
        return record;
    }

    protected override RecordObject ReadNextRecord()
    {
        // The field is cleared after the first hand-out, so each Open yields at most one record.
        var record = DataRecord;
        DataRecord = null;
        return record;
    }
}
