using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;
using Selmerel.Localization;

using Selmerel.Transfer;
namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("ParquetDest")]
public class DataflowItemDataDestinationParquet : 
	DataflowItemDataDestinationFileFlat, 
	IHasSourceFieldPaths, 
	ISupportsExportFilter, 
	IHasVirtualModelEntityType
	
{

	/// <summary>
	/// Initializes a new instance of the <see cref = "DataflowItemDataDestinationParquet" /> class.
	/// </summary>
	public DataflowItemDataDestinationParquet()
	{
		// A new instance starts with an empty Parquet layout; BuildLayout replaces it later.
		Layout = new ParquetLayout();
	}

	protected override RecordType RecordType => RecordType.Parquet;
	public override LayoutBuildingModes SupportedLayoutBuildingModes => base.SupportedLayoutBuildingModes;

	public override FieldPropertyTypes[] SupportedFieldProperties
	{
		get
		{
			var fieldProperties = new List<FieldPropertyTypes>
			{
				FieldPropertyTypes.Name,
				FieldPropertyTypes.Header,
				FieldPropertyTypes.DataType,
				FieldPropertyTypes.Format,
				FieldPropertyTypes.Description
			};

			// The source field path column comes first in the list, and only when source field
			// paths are in use.
			if (UsesSourceFieldPaths)
			{
				fieldProperties.Insert(0, FieldPropertyTypes.SourceFieldPath);
			}
			
			return fieldProperties.ToArray();
		}
	}

	private ParquetLayout ParquetLayout => Layout as ParquetLayout;

	public List<string> SourceFieldPaths { get; set; }
	public bool UsesSourceFieldPaths { get; set; }

	public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.Parquet;

	/// <summary>
	/// Gets or sets ExportMode
	/// </summary>
	public bool ExportMode { get; set; }

	/// <summary>
	/// Gets or sets FilterExpression
	/// </summary>
	public string FilterExpression { get; set; }
	
	/// <summary>
	/// Creates a ParquetWriter instance for writing data to a new file.
	/// </summary>
	/// <param name="filePath">Path to the new file.</param>
	/// <param name="context">Runtime context for the flow.</param>
	/// <param name="additionalData">Additional data parameters.</param>
	/// <returns>A ParquetWriter instance configured for the new file.</returns>
	public override BaseWriter CreateWriterForNewFile(string filePath, IFlowRuntimeContext context, params object[] additionalData)
	{
		// ParquetLayout is null when Layout is not a ParquetLayout; the writer options are then
		// passed as null.
		return new ParquetWriter(ParquetLayout, filePath, ParquetLayout?.WriterOptions, context);
	}
	
	/// <summary>
	/// Creates a Flow processor for writing to the destination when running the Flow.
	/// </summary>
	/// <param name="context">Parameter that provides runtime context about the flow.</param>
	/// <returns>Processor for writing the destination.</returns>
	public override IProcessor CreateProcessor(DataflowRuntimeContext context)
	{
		return new ParquetWriter(ParquetLayout, context);
	}

	/// <summary>
	/// Builds <see cref = "ParquetLayout" />.
	/// </summary>
	/// <param name="context">Parameter that provides context about the flow that contains the current destination.</param>
	/// <param name="mode">Layout building mode to be built.</param>
	public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
	{
		// Modes other than Default and FromSpec leave the current layout untouched.
		switch (mode)
		{
			case LayoutBuildingModes.Default:
				BuildDefaultLayout(context);
				break; 
			case LayoutBuildingModes.FromSpec:
				CreateLayoutUsingLayoutSpecInfo(context);
				break;
		}
	}

	private void BuildDefaultLayout(IFlowContext context)
	{
		// The existing layout is kept unless the target file already exists, in which case the
		// layout is read back from that file.
		var layout = ParquetLayout;
		var writerOptions = layout?.WriterOptions;

		if (Selmerel.Core.FilePath.FileExists(writerOptions?.FilePathResolved.UncPath, context?.DocumentContext))
		{
			var builder = new ParquetLayoutBuilder(writerOptions?.FilePathResolved.UncPath, writerOptions);
			layout = (ParquetLayout)builder.Build(context);
		}

		// The writer options are copied onto whichever layout ends up in use, so a layout read
		// from the file keeps the configured options. When Layout is not a ParquetLayout, this
		// assignment sets Layout to null and the next line throws.
		Layout = layout;
		Layout.WriterOptions = writerOptions;
	}
	
	private void CreateLayoutUsingLayoutSpecInfo(IFlowContext context)
	{
		var layout                 = Layout as ParquetLayout;
		var writerOptions          = layout?.WriterOptions;
		var builderFromLayoutSpec  = new ParquetLayoutBuilderFromSpec(layout?.LayoutSpecInfo);
		// The layout built from the spec has no writer options of its own, so it takes those of
		// the layout it replaces.
		var newLayout              = (ParquetLayout)builderFromLayoutSpec.Build(context);
		newLayout.WriterOptions    = writerOptions;
		Layout = newLayout;
	}
}
