/*
 * Configures a destination stage that writes delimited text through a DelimitedLayout, whose
 * writer options hold the file path and the field and record delimiters. The constructor installs
 * an empty layout. BuildLayout later replaces it, either by scanning an existing file or from the
 * stored layout spec, and in both cases moves the old writer options onto the new layout.
 * CreateProcessor picks a MultiFileWriter or a single DelimitedWriter at run time. GetState,
 * GetSchemaForAction and SetState expose the path and delimiters as a JSON object, and SetState
 * rebuilds the layout after applying it.
 */
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;
using Newtonsoft.Json;
using NJsonSchema;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
#pragma warning disable IDE0060

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("DelimitedDest")]
    public class DataflowItemDataDestinationDelimited : DataflowItemDataDestinationFileFlat, ICanAddMember, ICanAddElement, IFlowItemData, IEntityNamed, INamed, ICloneable, IHasFilePaths, ISupportsLineage, IHasSourceFieldPaths, ISupportsExportFilter, IHasVirtualModelEntityType, ISupportMcpTool
    {
        public DataflowItemDataDestinationDelimited()
        {
            Layout = new DelimitedLayout();
        }

        protected override RecordType RecordType => RecordType.Delimited;

        public override bool SupportsTreeLayout => Layout.IsHierarchicalFile;

        public override LayoutBuildingModes SupportedLayoutBuildingModes => base.SupportedLayoutBuildingModes;

        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            get
            {
                // SourceFieldPath goes in front when enabled. With UsesSourceFieldPaths true the
                // result is SourceFieldPath, Name, Header, DataType, Format, Description;
                // otherwise it is the last five in that order.
                var supportedProperties = new List<FieldPropertyTypes>
                {
                    FieldPropertyTypes.Name,
                    FieldPropertyTypes.Header,
                    FieldPropertyTypes.DataType,
                    FieldPropertyTypes.Format,
                    FieldPropertyTypes.Description
                };

                if (UsesSourceFieldPaths)
                {
                    supportedProperties.Insert(0, FieldPropertyTypes.SourceFieldPath);
                }

                return supportedProperties.ToArray();
            }
        }

        /// <summary>
        /// The cast runs on every access, so Layout must hold a DelimitedLayout; the constructor
        /// and both layout builders below keep that true.
        /// </summary>
        private DelimitedLayout DelimitedLayout => (DelimitedLayout)Layout;

        /// <summary>
        /// The value lives on the current layout's writer options, not on this item. Replacing
        /// Layout without moving those options across would therefore lose it.
        /// </summary>
        [XmlIgnore]
        [Parameterize(44)]
        public string FieldDelimiter
        {
            get => DelimitedLayout?.WriterOptions.FieldDelimiter;
            set => DelimitedLayout.WriterOptions.FieldDelimiter = value;
        }

        [XmlIgnore]
        [Parameterize(52)]
        public string RecordDelimiter
        {
            get => DelimitedLayout?.WriterOptions.RecordDelimiter;
            set => DelimitedLayout.WriterOptions.RecordDelimiter = value;
        }

        public List<string> SourceFieldPaths { get; set; }

        public bool UsesSourceFieldPaths { get; set; }

        public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.Delimited;

        public bool ExportMode { get; set; }

        public string FilterExpression { get; set; }

        /// <summary>
        /// Creates a new writer for a new file and returns it.
        /// </summary>
        /// <param name="filePath">The path to the new file.</param>
        /// <param name="context">The context in which the flow is run.</param>
        /// <param name="additionalData">Additional data for the writer.</param>
        public override BaseWriter CreateWriterForNewFile(string filePath, IFlowRuntimeContext context, params object[] additionalData)
        {
            return new DelimitedWriter(DelimitedLayout, filePath, DelimitedLayout.WriterOptions, context);
        }

        /// <summary>
        /// With WriteToMultipleFiles set, the item itself is handed to MultiFileWriter. Otherwise
        /// one DelimitedWriter is built from the layout and context, with no path argument.
        /// </summary>
        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            if (WriteToMultipleFiles)
            {
                return new MultiFileWriter(this, context);
            }

            return new DelimitedWriter(DelimitedLayout, context);
        }

        /// <summary>
        /// Default mode rescans an existing file and FromSpec rebuilds from LayoutSpecInfo. Any
        /// other mode leaves the layout unchanged.
        /// </summary>
        public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            if (mode == LayoutBuildingModes.Default)
            {
                BuildDefaultLayout(context);
                return;
            }

            if (mode == LayoutBuildingModes.FromSpec)
            {
                CreateLayoutUsingLayoutSpecInfo(context);
            }
        }

        private void BuildDefaultLayout(IFlowContext context)
        {
            var originalLayout = DelimitedLayout;
            var writerOptions = originalLayout.WriterOptions;

            // If the resolved writer path has no existing file, nothing is rebuilt and the current
            // fields stay. A null context is allowed and passes null as the document context.
            if (!Selmerel.Core.FilePath.FileExists(writerOptions.FilePathResolved.UncPath, context?.DocumentContext ?? null))
            {
                return;
            }

            var delimitedLayoutBuilder = new DelimitedLayoutBuilder(writerOptions.FilePathResolved.UncPath, writerOptions);
            originalLayout = (DelimitedLayout)delimitedLayoutBuilder.Build(context);
            // This line reads the flag before the next line swaps Layout, so it still comes from
            // the old layout. After the swap it would copy the freshly built value instead.
            originalLayout.IsHierarchicalFile = Layout.IsHierarchicalFile;
            Layout = originalLayout;
            // Putting the original writer options back keeps the user's path and delimiters in
            // place of whatever the builder produced.
            Layout.WriterOptions = writerOptions;
        }

        private void CreateLayoutUsingLayoutSpecInfo(IFlowContext context)
        {
            var orgLayout = DelimitedLayout;
            var orgWriterOptions = orgLayout.WriterOptions;

            var builder = new DelimitedLayoutBuilderFromSpec(orgLayout.LayoutSpecInfo);
            var newLayout = (DelimitedLayout)builder.Build(context);
            // Only the fields come from the spec; the path and delimiters stay, as in
            // BuildDefaultLayout.
            newLayout.WriterOptions = orgWriterOptions;
            Layout = newLayout;
        }

        public virtual string GetSchemaForAction()
        {
            var schema = JsonSchema.FromType<DelimitedDestinationActionState>();
            return schema.ToJson();
        }

        public virtual object GetState()
        {
            return new DelimitedDestinationActionState
            {
                FilePath = FilePath,
                FieldDelimiter = FieldDelimiter,
                RecordDelimiter = RecordDelimiter,
            };
        }

        public virtual McpSetStateResponse SetState(string state)
        {
            try
            {
                // Error mode makes any JSON property that is not on
                // DelimitedDestinationActionState throw, and the outer catch turns that into a
                // Schema failure.
                var settings = new JsonSerializerSettings
                {
                    MissingMemberHandling = MissingMemberHandling.Error
                };

                DelimitedDestinationActionState actionState = null;

                if (!string.IsNullOrWhiteSpace(state))
                {
                    actionState = JsonConvert.DeserializeObject<DelimitedDestinationActionState>(state, settings);
                }

                // Blank input, the JSON literal null and an object without a non-blank FilePath
                // all end here as a Properties failure, with nothing changed.
                if (actionState == null || string.IsNullOrWhiteSpace(actionState!.FilePath))
                {
                    var result = McpSetStateResponse.CreateFailure(new Wool.Error(
                        "ValidationError",
                        "SetState failed: The provided state does not follow the required schema (FilePath is required).",
                        "FilePath is required but was null or empty"
                        ), McpStateErrorType.Properties);
                    return result;
                }

                // The snapshot is taken before any setter runs, so a failed rebuild can restore
                // the old path and delimiters.
                var originalState = (DelimitedDestinationActionState)GetState();

                try
                {
                    FilePath = actionState.FilePath;
                    FieldDelimiter = actionState.FieldDelimiter;
                    RecordDelimiter = actionState.RecordDelimiter;
                    // A null context reaches BuildDefaultLayout. If the new path has no file, the
                    // layout is kept and SetState still reports success.
                    BuildLayout(null);
                }
                catch
                {
                    FilePath = originalState.FilePath;
                    FieldDelimiter = originalState.FieldDelimiter;
                    RecordDelimiter = originalState.RecordDelimiter;
                    // The rethrown exception lands in the outer catch, so a rebuild failure is
                    // also returned as a DeserializationError of Schema type, carrying the
                    // exception text.
                    throw;
                }

                return McpSetStateResponse.CreateSuccess();
            }
            catch (Exception ex)
            {
                var result = McpSetStateResponse.CreateFailure(new Wool.Error(
                        "DeserializationError",
                        "SetState failed: The provided state does not follow the required schema. " + ex.Message,
                        ex.ToString()
                        ), McpStateErrorType.Schema);
                return result;
            }
        }
    }
}
