/*
 * Configures an Avro file source. The constructor installs an empty Avro layout, header handling
 * is forwarded to that layout's reader options, and reading goes through the Avro reader factory.
 * BuildLayout rebuilds the layout either by inspecting the resolved file or from the stored spec
 * info. Both paths carry the existing reader options over to the new layout, so settings survive a
 * rebuild.
 */
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("AvroSource")]
    public class DataflowItemDataSourceAvro : DataflowItemDataSourceFile
    {
        public DataflowItemDataSourceAvro()
        {
            Layout = new AvroLayout();
        }

        /// <summary>
        /// The value is stored on the layout's reader options, not on this object, so replacing
        /// Layout changes what this returns.
        /// </summary>
        public override bool FirstRowContainsHeaders
        {
            get => FileLayout.ReaderOptions.FirstRowContainsHeaders;
            set => FileLayout.ReaderOptions.FirstRowContainsHeaders = value;
        }

        protected override RecordType RecordType => RecordType.Avro;

        public override bool SupportsTreeLayout => true;

        protected override IProcessor CreateFileReader(DataflowRuntimeContext context)
        {
            return ReaderFactory.CreateAvroReader(Layout, context, context.IsPreviewing);
        }

        protected override RulesEngine.NetInterpreter CreateInterpreter()
        {
            var result = base.CreateInterpreter();
			// Adds the functions listed on the Avro reader type to the base interpreter, so rule
			// expressions can call them.
			result.AddFunctionList(typeof(AvroReader));
            return result;
        }

        public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            switch (mode)
            {
                // Modes other than these two leave the layout untouched.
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
            var layout = Layout as AvroLayout;
            var readerOptions = layout?.ReaderOptions;

            // The builder reads the file at the resolved UNC path. The old reader options are
            // reattached afterwards because Build returns a fresh layout object.
            var builder = new AvroLayoutBuilder(readerOptions.FilePathResolved.UncPath, readerOptions);
            layout = builder.Build(context) as AvroLayout;
            layout.IsHierarchicalFile = true;
            Layout = layout;
            Layout.ReaderOptions = readerOptions;
        }

        private void CreateLayoutUsingLayoutSpecInfo(IFlowContext context)
        {
            var layout = Layout as AvroLayout;
            var readerOptions = layout?.ReaderOptions;

            var builder = new AvroLayoutBuilderFromSpec(layout.LayoutSpecInfo);
            var newLayout = builder.Build(context) as AvroLayout;

            newLayout.ReaderOptions = readerOptions;
            Layout = newLayout;
        }
    }
}
