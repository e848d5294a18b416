/*
 * Configures a dataflow source that reads delimited text files, keeping its field delimiter,
 * record delimiter and header flag in the reader options of the DelimitedLayout that the
 * constructor installs. The layout is rebuilt in one of two ways: Default mode samples records
 * from the file, and FromSpec mode builds from the layout's LayoutSpecInfo. Both ways keep the
 * existing reader options object. Verification adds checks for hierarchical files, and reading
 * goes through a delimited reader created by ReaderFactory. GetState, GetSchemaForAction and
 * SetState expose the file path and the three reader settings as JSON, and SetState rolls the
 * settings back if applying them or rebuilding the layout throws.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using Selmerel.Core;
using Newtonsoft.Json;
using NJsonSchema;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("DelimitedSource")]
    [DebuggerTypeProxy(typeof(SourceDelimitedDebuggerProxy))]
    public class DataflowItemDataSourceDelimited : DataflowItemDataSourceFile,
        ICanAddMember,
        ICanAddElement,
        IFlowItemData,
        IEntityNamed,
        INamed,
        ICloneable,
        IHasFilePaths,
        ISupportsLineage,
        IStageableSource,
        IHasVirtualModelEntityType,
        ISupportsDynamicLayout,
        IHasLayout,
        ISharedSource,
        IHasCatalogArtifactType,
        ISupportMcpTool
    {
        /// <summary>
        /// New layouts default to adding fields that first appear in later objects and deleting
        /// fields that are absent from them.
        /// </summary>
        public DynamicLayoutOptions DynamicLayoutOptions { get; set; } = new DynamicLayoutOptions
        {
            AddFieldsInSubsequentObjects = true,
            DeleteFieldsInSubsequentObjects = true
        };

        public DataflowItemDataSourceDelimited()
        {
            // Every delimiter and header accessor below reads or writes this layout's
            // ReaderOptions, so Layout has to stay a DelimitedLayout; the cast in the
            // DelimitedLayout property throws if another layout type is assigned.
            Layout = new DelimitedLayout();
        }
        
        private DelimitedLayout DelimitedLayout => (DelimitedLayout)Layout;
        public CatalogArtifactType ArtifactType => CatalogArtifactType.DelimitedSource;

        [XmlIgnore]
        [Parameterize(ParameterValueType.DelimiterFieldValue)]
        public string FieldDelimiter
        {
            // Returns null when Layout is null; the setter has no such guard and needs a layout to
            // exist.
            get => DelimitedLayout?.ReaderOptions.FieldDelimiter;
            set => DelimitedLayout.ReaderOptions.FieldDelimiter = value;
        }

        [XmlIgnore]
        [Parameterize(ParameterValueType.RecordDelimiterValue)]
        public string RecordDelimiter
        {
            get => DelimitedLayout?.ReaderOptions.RecordDelimiter;
            set => DelimitedLayout.ReaderOptions.RecordDelimiter = value;
        }

        [XmlIgnore]
        public bool FirstRowIsHeader
        {
            // Comparing with true turns a missing layout into false instead of a null result.
            get => DelimitedLayout?.ReaderOptions.FirstRowContainsHeaders == true;
            set => DelimitedLayout.ReaderOptions.FirstRowContainsHeaders = value;
        }

        public override FieldPropertyTypes[] SupportedFieldProperties => new[]
        {
            FieldPropertyTypes.Name,
            FieldPropertyTypes.Header,
            FieldPropertyTypes.AlternateHeaders,
            FieldPropertyTypes.DataType,
            FieldPropertyTypes.Format,
            FieldPropertyTypes.AllowsNull,
            FieldPropertyTypes.Description,
            FieldPropertyTypes.Variable,
            FieldPropertyTypes.Output,
            FieldPropertyTypes.Calculation
        };

        /// <summary>
        /// Adds building from a layout spec to the base modes; BuildLayout routes FromSpec to
        /// CreateLayoutUsingLayoutSpecInfo.
        /// </summary>
        public override LayoutBuildingModes SupportedLayoutBuildingModes =>
            base.SupportedLayoutBuildingModes | LayoutBuildingModes.FromSpec;

        protected override RecordType RecordType => RecordType.Delimited;
        
        public DatabaseInfo DbInfo{ get; set; }

        public override bool IsBlocking => false;

        public override bool CanAddElement(string objectPath)
        {
            // Elements can be added only when the layout describes a hierarchical file.
            return SupportsTreeLayout;
        }

        public override bool CanAddObject(string containerPath)
        {
            // Both the base rule and the hierarchical-layout requirement must hold.
            if (!base.CanAddObject(containerPath))
            {
                return false;
            }

            return SupportsTreeLayout;
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);
            // Runs after the base checks and adds messages only for layouts flagged as
            // hierarchical.
            VerifyHierarchical(name, verifier);
        }

        public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.Delimited;

        public bool IsDynamicLayout { get; set; }

        public override bool SupportsTreeLayout => Layout.IsHierarchicalFile;

        public override void BuildLayout(IFlowContext context,
            LayoutBuildingModes mode = LayoutBuildingModes.Default)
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

        public override async Task BuildLayoutAsync(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            switch (mode)
            {
                case LayoutBuildingModes.Default:

                    await BuildDefaultLayoutAsync(context);
                    break;

                case LayoutBuildingModes.FromSpec:

                    // The spec-based build has no async variant, so it runs synchronously here.
                    CreateLayoutUsingLayoutSpecInfo(context);
                    break;
            }
        }

        private void VerifyHierarchical(string name, FlowDocumentVerifier verifier)
        {
            var delimited = (DelimitedLayout)Layout;

            if (!delimited.IsHierarchicalFile)
                return;

            VerifyHierarchical(name, verifier, delimited);
        }

        protected override NetInterpreter CreateInterpreter()
        {
            var interpreter = base.CreateInterpreter();
            
            // Registers DelimitedReader's functions so that expressions evaluated by this source's
            // interpreter can call them.
            interpreter.AddFunctionList(typeof(DelimitedReader));
            
            return interpreter;
        }

        private void VerifyHierarchical(string name, FlowDocumentVerifier verifier, DelimitedLayout delimited)
        {
            if (delimited.HierarchicalProperties == null)
            {
                // A hierarchical file with no HierarchicalProperties gets one message and returns,
                // skipping the match-value check that would read from a null object.
                verifier.AddMessage(name, Localizable.Messages.DelilmitedFileIsMarkedAsHierarchicalButHierarchicalPropertiesWereNotProvided.Text);
                return;
            }

            var properties = delimited.HierarchicalProperties;

            // An empty MatchValue is reported, but verification continues.
            if (string.IsNullOrEmpty(properties.MatchValue))
            {
                verifier.AddMessage(name, Localizable.Messages.MatchValueForNotProvidedForHierarchicalLayout.Text);
            }
        }

        protected override IProcessor CreateFileReader(DataflowRuntimeContext context)
        {
            // Without a runtime context there is no preview flag to pass, so the two-argument
            // overload is used.
            if(context == null)
                return ReaderFactory.CreateDelimitedReader(Layout, null);
            
            return ReaderFactory.CreateDelimitedReader(Layout, context, context.IsPreviewing);
        }

        private void BuildDefaultLayout(IFlowContext context)
        {
            var delimited = (DelimitedLayout)Layout;

            var readerOptions = delimited.ReaderOptions;
            // Caps how many records the builder samples to infer field types, using the scan count
            // from the base class.
            readerOptions.NumberOfRecordsToReadForLayoutBuilding = NumberOfRecordsToScanForDataTypes;

            var builder = new DelimitedLayoutBuilder(readerOptions);
            delimited = (DelimitedLayout)builder.Build(context);
            // Layout still refers to the old layout here, so the hierarchical flag is copied
            // before the replacement on the next line, and the rebuilt layout keeps the old
            // layout's setting.
            delimited.IsHierarchicalFile = Layout.IsHierarchicalFile;

            Layout = delimited;
            // Reattaches the same options instance, so the delimiter and header settings survive
            // the rebuild along with the updated sample count.
            Layout.ReaderOptions = readerOptions;
        }

        /// <summary>
        /// Follows the same steps as BuildDefaultLayout but awaits the builder.
        /// </summary>
        private async Task BuildDefaultLayoutAsync(IFlowContext context)
        {
            var delimited = (DelimitedLayout)Layout;

            var readerOptions = delimited.ReaderOptions;
            readerOptions.NumberOfRecordsToReadForLayoutBuilding = NumberOfRecordsToScanForDataTypes;

            var builder = new DelimitedLayoutBuilder(readerOptions);
            delimited = (DelimitedLayout)await builder.BuildAsync(context);
            delimited.IsHierarchicalFile = Layout.IsHierarchicalFile;

            Layout = delimited;
            Layout.ReaderOptions = readerOptions;
        }

        private void CreateLayoutUsingLayoutSpecInfo(IFlowContext context)
        {
            var currentLayout = (DelimitedLayout)Layout;
            var currentReaderOptions = currentLayout.ReaderOptions;

            // Field definitions come from LayoutSpecInfo instead of from sampling the file.
            var creator = new DelimitedLayoutBuilderFromSpec(currentLayout.LayoutSpecInfo);

            var delimited = (DelimitedLayout)creator.Build(context);
            // Reattaches the current reader options so the delimiter and header settings are not
            // lost when the layout object is replaced.
            delimited.ReaderOptions = currentReaderOptions;

            Layout = delimited;
        }

        public override string GetSchemaForAction()
        {
            // Generates the JSON schema from DelimitedSourceActionState, which is the same type
            // that GetState returns and SetState deserializes.
            var schema = JsonSchema.FromType<DelimitedSourceActionState>();
            return schema.ToJson();
        }
        public override object GetState()
        {
            // A snapshot of the four values that SetState can change; SetState also uses it as its
            // rollback copy.
            return new DelimitedSourceActionState
            {
                FilePath = FilePath,
                FieldDelimiter = FieldDelimiter,
                RecordDelimiter = RecordDelimiter,
                FirstRowIsHeader = FirstRowIsHeader
            };
        }
        public override McpSetStateResponse SetState(string state)
        {
            try
            {
                // Unknown JSON properties make deserialization throw, and the outer catch turns
                // that into a Schema failure; for example, {"FilePath":"a.csv","Delimiter":","}
                // fails because Delimiter is not a member.
                var settings = new JsonSerializerSettings
                {
                    MissingMemberHandling = MissingMemberHandling.Error
                };

                // Deserialize into the state object
                DelimitedSourceActionState newState = null;

                // Blank or whitespace input skips deserialization and leaves newState null, which
                // the next check reports as a Properties failure.
                if (!string.IsNullOrWhiteSpace(state))
                {
                    newState = JsonConvert.DeserializeObject<DelimitedSourceActionState>(state, settings);
                }

                // Validate required fields
                if (newState == null || string.IsNullOrWhiteSpace(newState.FilePath))
                {
                    return McpSetStateResponse.CreateFailure(
                        ("ValidationError", "SetState failed: The provided state does not follow the required schema (FilePath is required)."),
                        McpStateErrorType.Properties);
                }

                // Captured before any property changes so the catch block can restore them.
                var previousState = (DelimitedSourceActionState)GetState();

                try
                {
                    // Apply new state
                    FilePath = newState.FilePath;
                    FieldDelimiter = newState.FieldDelimiter;
                    RecordDelimiter = newState.RecordDelimiter;
                    FirstRowIsHeader = newState.FirstRowIsHeader;

                    // Rebuilds the layout in Default mode with no context, sampling the file at
                    // the new path using the new settings.
                    BuildLayout(null);
                }
                catch
                {
                    // Restores the four settings in the same order they were applied, then
                    // rethrows so the outer handler reports the error.
                    FilePath = previousState.FilePath;
                    FieldDelimiter = previousState.FieldDelimiter;
                    RecordDelimiter = previousState.RecordDelimiter;
                    FirstRowIsHeader = previousState.FirstRowIsHeader;
                    throw;
                }

                return McpSetStateResponse.CreateSuccess(("State updated successfully"));
            }
            catch (Exception ex)
            {
                // Deserialization errors and failures while applying or rebuilding both end here
                // as Schema-type failures, carrying the exception message and its full text.
                return McpSetStateResponse.CreateFailure(
                    ("SetStateError", $"SetState failed: The provided state does not follow the required schema. " + ex.Message, ex.ToString()),
                    McpStateErrorType.Schema);
            }
        }
        #region Debugger Proxy

        /// <summary>
        /// Shows the three reader settings alongside the base layout view when the debugger
        /// displays this source.
        /// </summary>
        public class SourceDelimitedDebuggerProxy : DataFlowItemDataWithLayoutDebugView
        {
            public SourceDelimitedDebuggerProxy(DataflowItemDataSourceDelimited source) : base(source)
            {
            }

            public string FieldDelimiter => ((DataflowItemDataSourceDelimited)ItemData).FieldDelimiter;

            public string RecordDelimiter => ((DataflowItemDataSourceDelimited)ItemData).RecordDelimiter;

            public bool FirstRowIsHeader => ((DataflowItemDataSourceDelimited)ItemData).FirstRowIsHeader;
        }

        #endregion Debugger Proxy
    }
}
