/*
 * Dataflow destination item that writes records as Avro, working from an AvroLayout created in the
 * constructor. BuildLayout either derives the layout from an existing file at the writer's
 * resolved target path or builds it from imported layout spec info. In both cases the writer
 * options held before the rebuild are carried over into the new layout. CreateProcessor and
 * CreateWriterForNewFile both hand that layout to an AvroWriter.
 */
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Represents a dataflow destination that writes to Avro file. 
    /// </summary>
    [FlowTemplateName("AvroDest")]
    public class DataflowItemDataDestinationAvro : DataflowItemDataDestinationFileFlat, ICanAddMember, ICanAddElement
    {
        protected override RecordType RecordType => RecordType.Avro;
        public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.Avro;
        public override bool SupportsTreeLayout => true;

        /// <summary>
        /// Soft cast: yields null if Layout has been replaced by a non-Avro layout, whereas
        /// FileLayout below throws in that case.
        /// </summary>
        private AvroLayout AvroLayout => Layout as AvroLayout;

        public DataflowItemDataDestinationAvro()
        {
            Layout = new AvroLayout();
        }

        private FileLayoutBase FileLayout => (FileLayoutBase)Layout;

        public override bool FirstRowContainsHeaders
        {
            get => FileLayout.WriterOptions.FirstRowContainsHeaders;
            set => FileLayout.WriterOptions.FirstRowContainsHeaders = value;
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new AvroWriter(AvroLayout, context);
        }

        public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            // Modes other than Default and FromSpec fall through and leave the layout unchanged.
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
            var avroLayout = (AvroLayout)Layout;
	        var options = avroLayout.WriterOptions;

	        // The layout is read from disk only when the resolved target file already exists;
	        // otherwise the current layout is kept and only marked hierarchical.
	        if (Selmerel.Core.FilePath.FileExists(options?.FilePathResolved.UncPath, context?.DocumentContext))
	        {
		        var builder = new UiSupport.AvroLayoutBuilder(options?.FilePathResolved.UncPath, options);
		        // With a null context the builder is created but never run, so the existing layout
		        // stays.
		        if (context != null)
			        avroLayout = (AvroLayout)builder.Build(context);
	        }

	        avroLayout.IsHierarchicalFile = true;

	        Layout = avroLayout;
	        // Puts back the options captured before the rebuild, so the rebuilt layout keeps the
	        // same writer settings.
	        Layout.WriterOptions = options;
        }

        /// <summary>
        /// Build layout using layout spec from imported file.
        /// </summary>
        private void CreateLayoutUsingLayoutSpecInfo(IFlowContext context)
        {
	        var avroLayout = (AvroLayout)Layout;
	        var options = avroLayout.WriterOptions;
	        var builder = new UiSupport.AvroLayoutBuilderFromSpec(avroLayout.LayoutSpecInfo);

	        // Unlike the default mode, this replaces the layout on every call without checking
	        // whether a file exists.
	        avroLayout = (AvroLayout)builder.Build(context);
	        avroLayout.WriterOptions = options;

	        Layout = avroLayout;
        }

        public override BaseWriter CreateWriterForNewFile(string filePath, IFlowRuntimeContext context,
            params object[] additionalData)
        {
            // Each new file gets its own writer for the given path, sharing this item's layout and
            // that layout's writer options.
            return new AvroWriter(AvroLayout, filePath, AvroLayout?.WriterOptions, context);
        }
    }
}
