/*
 * Configures a Parquet file source for dataflows. It starts with an empty ParquetLayout and
 * creates its runtime reader through ReaderFactory. BuildLayout picks one of two ways to rebuild
 * the layout: Default scans the file itself, and FromSpec builds the layout from the current
 * layout's spec info. Both replace Layout while carrying the existing reader options over to the
 * new layout. The interpreter gains the ParquetReaders function list, and adding tree elements or
 * objects depends on SupportsTreeLayout.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("ParquetSource")]
[DebuggerTypeProxy(typeof(DataFlowItemDataWithLayoutDebugView))]
public class DataflowItemDataSourceParquet : DataflowItemDataSourceFile, IStageableSource, IHasVirtualModelEntityType, ISupportsDynamicLayout
{
    /// <summary>
    /// Both adding and deleting fields in subsequent objects are on by default; a caller can
    /// replace the whole options object.
    /// </summary>
    public DynamicLayoutOptions DynamicLayoutOptions { get; set; } = new()
    {
        AddFieldsInSubsequentObjects = true,
        DeleteFieldsInSubsequentObjects = true
    };

    public DataflowItemDataSourceParquet()
    {
        // Layout must stay a ParquetLayout, because ParquetLayout and both layout builders below
        // cast it and the cast throws for any other layout type.
        Layout = new ParquetLayout();
    }

    public bool FirstRowContainsHeaders { get; set; }

    private ParquetLayout ParquetLayout => (ParquetLayout)Layout;
    public bool IsDynamicLayout { get; set; }

    public override bool IsBlocking => false;

    public override FieldPropertyTypes[] SupportedFieldProperties =>
    [
        FieldPropertyTypes.Name,
        FieldPropertyTypes.Header,
        FieldPropertyTypes.DataType,
        FieldPropertyTypes.Format,
        FieldPropertyTypes.AllowsNull,
        FieldPropertyTypes.Description,
        FieldPropertyTypes.Variable,
        FieldPropertyTypes.Output,
        FieldPropertyTypes.Calculation
    ];

    /// <summary>
    /// Adding FromSpec to the base modes is what makes the FromSpec branch of BuildLayout
    /// reachable.
    /// </summary>
    public override LayoutBuildingModes SupportedLayoutBuildingModes   => base.SupportedLayoutBuildingModes | LayoutBuildingModes.FromSpec;

    protected override RecordType RecordType => RecordType.Parquet;
    public DatabaseInfo DbInfo { get; set; }
    public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.Parquet;

    public override bool CanAddElement(string objectPath)
    {
        return SupportsTreeLayout;
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
    }

    public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
    {
        // Any mode other than exactly Default or FromSpec, including a combination of flags,
        // leaves Layout unchanged.
        switch (mode)
        {
            case LayoutBuildingModes.Default:
                BuildDefaultLayout(context);
                return;
            case LayoutBuildingModes.FromSpec:
                CreateLayoutUsingLayoutSpecInfo(context);
                return;
        }
    }

    public override bool CanAddObject(string containerPath)
    {
        // A false result from the base check wins before tree-layout support is even looked at.
        if (!base.CanAddObject(containerPath))
        {
            return false;
        }

        return SupportsTreeLayout;
    }

    protected override NetInterpreter CreateInterpreter()
    {
        var interpreter = base.CreateInterpreter();
        interpreter.AddFunctionList(typeof(ParquetReaders));
        return interpreter;
    }

    protected override IProcessor CreateFileReader(DataflowRuntimeContext context)
    {
        // Without a runtime context the reader gets null and no preview flag; with one, the
        // context's IsPreviewing value is passed through.
        return context == null
            ? ReaderFactory.CreateParquetReader(Layout, null)
            : ReaderFactory.CreateParquetReader(Layout, context, context.IsPreviewing);
    }

    private void BuildDefaultLayout(IFlowContext context)
    {
        var layout = (ParquetLayout)Layout;
        var options = layout.ReaderOptions;
        // The scan depth for data-type detection is written into the reader options before the
        // builder reads the file, so the builder sees it.
        options.NumberOfRecordsToReadForLayoutBuilding = NumberOfRecordsToScanForDataTypes;
        var builder = new ParquetLayoutBuilder(options.FilePathResolved.UncPath, options);
        layout = (ParquetLayout)builder.Build(context);
        // IsHierarchicalFile is copied from the layout about to be replaced, so that setting
        // survives the rebuild.
        layout.IsHierarchicalFile = Layout.IsHierarchicalFile;
        Layout = layout;
        // The same options object, now carrying the scan count, is reattached to the new layout.
        Layout.ReaderOptions = options;
    }

    private void CreateLayoutUsingLayoutSpecInfo(IFlowContext context)
    {
        var parquetLayout = (ParquetLayout)Layout;
        // Reader options are saved before the rebuild and reattached afterwards, because the spec
        // builder is given only the spec info.
        var options = parquetLayout.ReaderOptions;
        var parquetLayoutBuilderFromSpec = new ParquetLayoutBuilderFromSpec(parquetLayout.LayoutSpecInfo);
        var layout = (ParquetLayout)parquetLayoutBuilderFromSpec.Build(context);
        layout.ReaderOptions = options;
        Layout = layout;
    }
}
