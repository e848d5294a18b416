/*
 * Configures a JSON output step for a dataflow. It holds a JsonLayout, rebuilds that layout's
 * fields either from an existing output file or from sample JSON text, and passes the layout to
 * JsonDestinationProcessor both for runtime processing and for writing new files. The casts to
 * JsonLayout assume Layout stays a JsonLayout.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("JsonDestination")]
public class DataflowItemDataDestinationJson : DataflowItemDataDestinationFileFlat, IJsonCommandBuilder
{
    public DataflowItemDataDestinationJson()
    {
        // The JsonLayout set here is what every later cast of Layout relies on.
        Layout = new JsonLayout();
    }

    /// <summary>
    /// Adds FromSampleFile to the base modes, matching the second branch handled in BuildLayout.
    /// </summary>
    public override LayoutBuildingModes SupportedLayoutBuildingModes =>
        base.SupportedLayoutBuildingModes | LayoutBuildingModes.FromSampleFile;

    public override bool SupportsTreeLayout => true;
    protected override RecordType RecordType => RecordType.Json;
    private JsonLayout JsonLayout => (JsonLayout)Layout;

    public override FieldPropertyTypes[] SupportedFieldProperties => new[]
    {
        FieldPropertyTypes.Name, FieldPropertyTypes.DataType,
        FieldPropertyTypes.DefaultValue
    };

    /// <inheritdoc/>>
    public override bool CanAddElement(string objectPath) => true;
    public override IProcessor CreateProcessor(DataflowRuntimeContext context) => new JsonDestinationProcessor(JsonLayout, context);

    public override bool FirstRowContainsHeaders => false;

    public BaseLayout OutputLayout
    {
        get => Layout;
        set => Layout = value;
    }

    public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
    {
        // Any other mode leaves the current layout unchanged.
        if (mode == LayoutBuildingModes.Default)
            BuildDefaultLayout(context);
        else if (mode == LayoutBuildingModes.FromSampleFile)
            CreateLayoutUsingSampleInput(context);
    }

    private void BuildDefaultLayout(IFlowContext context)
    {
        var jsonLayout = (JsonLayout)Layout;
        var writerSettings = jsonLayout.WriterOptions;
        // If no file exists at the resolved path, the existing layout is kept as is; a null
        // context passes a null document context.
        if (Selmerel.Core.FilePath.FileExists(jsonLayout.WriterOptions.FilePathResolved.UncPath, context?.DocumentContext))
        {
            // Clearing first keeps old fields from mixing with those read from the file.
            jsonLayout.ClearJsonLayout();
            jsonLayout.BuildMetaObjectFromFile(jsonLayout.WriterOptions.FilePathResolved.UncPath,
                context?.DocumentContext);
        }

        Layout = jsonLayout;
        // Reapplies the writer options captured before the rebuild, so the layout keeps those
        // settings afterwards.
        Layout.WriterOptions = writerSettings;
    }

    private void CreateLayoutUsingSampleInput(IFlowContext context)
    {
        var jsonLayout = (JsonLayout)Layout;
        var writerSettings = jsonLayout.WriterOptions;
        // Null or empty sample text leaves the layout untouched.
        if (!string.IsNullOrEmpty(jsonLayout.JsonText))
        {
            jsonLayout.ClearJsonLayout();
            jsonLayout.BuildMetaObjectFromText(jsonLayout.JsonText, context?.DocumentContext);
        }

        Layout = jsonLayout;
        Layout.WriterOptions = writerSettings;
    }

    public override BaseWriter CreateWriterForNewFile(string filePath, IFlowRuntimeContext context,
        params object[] additionalData)
    {
        // additionalData is not used; the writer takes the layout's own writer options.
        return new JsonDestinationProcessor(JsonLayout, filePath, JsonLayout.WriterOptions, context);
    }

    public new DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.Json;
}
