/*
 * Configures a destination stage that writes rows to an Excel worksheet through an ExcelLayout,
 * whose writer options hold the path, sheet, start address, append flag and header setting.
 * BuildLayout replaces the layout by scanning an existing workbook or from the stored spec, and
 * moves the writer options across. CreateProcessor returns a MultiFileWriter or a single
 * ExcelWriter, and CreateWriterForNewFile accepts a MultiFileOption that sets a per-file
 * worksheet. GetState, ApplyState and SetState move six settings to and from a JSON object,
 * rolling back if the rebuild throws.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using System;
using System.Collections.Generic;
using System.Linq;
using NJsonSchema;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("ExcelDest")]
    public class DataflowItemDataDestinationExcel : DataflowItemDataDestinationFileFlat, IHasSourceFieldPaths, ISupportsExportFilter, IHasVirtualModelEntityType, ISupportMcpTool
    {
        public DataflowItemDataDestinationExcel()
        {
            Layout = new ExcelLayout();
        }

        /// <summary>
        /// This reads through the current layout each time, so after BuildLayout swaps Layout it
        /// reaches the moved-over options.
        /// </summary>
        private ExcelWriterOptions WriterOptions => ((ExcelLayout) Layout).WriterOptions;

        protected override RecordType RecordType => RecordType.ExcelSheet;

        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            get
            {
                // CobolPicture is appended last and SourceFieldPath is inserted first. With
                // IsReport and UsesSourceFieldPaths both true the order is SourceFieldPath, Name,
                // Header, DataType, Format, Description, CobolPicture.
                var supportedProperties = new List<FieldPropertyTypes>
                {
                    FieldPropertyTypes.Name,
                    FieldPropertyTypes.Header,
                    FieldPropertyTypes.DataType,
                    FieldPropertyTypes.Format,
                    FieldPropertyTypes.Description
                };

                if (IsReport)
                {
                    supportedProperties.Add(FieldPropertyTypes.CobolPicture);
                }

                if (UsesSourceFieldPaths)
                {
                    supportedProperties.Insert(0, FieldPropertyTypes.SourceFieldPath);
                }

                return supportedProperties.ToArray();
            }
        }

        /// <summary>
        /// Stored as the writer options' Sheet, so a blank value is replaced by the item name in
        /// CreateProcessor.
        /// </summary>
        [Parameterize(40)]
        public string Worksheet 
        { 
            get => WriterOptions.Sheet; 
            set => WriterOptions.Sheet = value; 
        }

        public List<string> SourceFieldPaths { get; set; }

        public bool UsesSourceFieldPaths { get; set; }

        public bool IsReport { get; set; }

        public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.Excel;

        public bool ExportMode { get; set; }

        public string FilterExpression { get; set; }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            if (WriteToMultipleFiles)
            {
                return new MultiFileWriter(this, context);
            }
            
            var excelLayout = (ExcelLayout)Layout;

            // if we don't have a worksheet name
            // use destination item name
            if (string.IsNullOrWhiteSpace(excelLayout.WriterOptions.Sheet))
            {
                // The name is written into the layout's options, so it stays set after this call
                // and shows up in GetState. The multi-file branch returns before this default is
                // applied.
                excelLayout.WriterOptions.Sheet = Name;
            }

            return new ExcelWriter(excelLayout, context);
        }

        public override BaseWriter CreateWriterForNewFile(string filePath, IFlowRuntimeContext context, params object[] additionalData)
        {
            var excelLayout = (ExcelLayout)Layout;

            // Only a MultiFileOption in the first extra argument counts. No arguments, or an
            // argument of another type, give the writer no option.
            var multiFileOption = additionalData.Length == 0 ? null : additionalData[0] as MultiFileOption;
            if (multiFileOption != null)
            {
                // The option's worksheet is overwritten with the value at index 1 of its parameter
                // data. A null paramValues or a null value gives a null worksheet.
                multiFileOption.Worksheet = multiFileOption.paramValues?.GetValue(1)?.ToString();
            }

            return new ExcelWriter(excelLayout, filePath, excelLayout.WriterOptions, context, multiFileOption);
        }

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

        /// <summary>
        /// Adds a string element, named by the localized Worksheet text, to the first object
        /// referenced by the base class's meta.
        /// </summary>
        protected override MetaObject BuildMetaForMultipleFiles()
        {
            var layout = base.BuildMetaForMultipleFiles();
            var referencedObject = (MetaObject)layout.GetReferencedAt(0);

            referencedObject.AddElement(Selmerel.Localization.Localizable.Strings.Worksheet, DataType.String, null);
            return layout;
        }

        private void BuildDefaultLayout(IFlowContext context)
        {
            var layout = (ExcelLayout) Layout;
            var writerOptions = layout.WriterOptions;

            // There is no early exit here, unlike the delimited stage. With no file at the
            // resolved path, the current layout is reassigned unchanged together with its own
            // options.
            if (Selmerel.Core.FilePath.FileExists(layout.WriterOptions.FilePathResolved.UncPath, context?.DocumentContext ?? null))
            {
                var layoutBuilder = new ExcelSingleSheetLayoutBuilder(layout.WriterOptions.FilePathResolved.UncPath, 
                    writerOptions, context);
                // The fields come only from the workbook scan; the next two lines swap in the new
                // layout and put back the original writer options.
                layout = (ExcelLayout)layoutBuilder.Build(context);
            }

            Layout = layout;
            Layout.WriterOptions = writerOptions;
        }

        private void CreateLayoutUsingLayoutSpecInfo(IFlowContext context)
        {
            var orgLayout = (ExcelLayout) Layout;
            var orgWriterOptions = orgLayout.WriterOptions;

            var builder = new ExcelLayoutBuilderFromSpec(orgLayout.LayoutSpecInfo);
            var newLayout = (ExcelLayout)builder.Build(context);
            // Keeping the original options lets path, sheet, start address and append settings
            // survive a spec rebuild.
            newLayout.WriterOptions = orgWriterOptions;
            Layout = newLayout;
        }

        public virtual string GetSchemaForAction()
        {
            var schema = JsonSchema.FromType<ExcelDestinationActionState>();
            return schema.ToJson();
        }

        public virtual object GetState()
        {
            // This holds the same six settings that ApplyState writes, so SetState can restore all
            // of them after a failed rebuild. A new setting has to be added to both.
            var state = new ExcelDestinationActionState
            {
                FilePath = FilePath,
                FirstRowContainsHeaders = FirstRowContainsHeaders,
                Worksheet = Worksheet,
                StartAddress = WriterOptions.StartAddress,
                Append = WriterOptions.Append,
                WriteToMultipleFiles = WriteToMultipleFiles
            };
            return state;
        }

        /// <summary>
        /// Unlike the delimited stage, unknown JSON members are ignored here because no strict
        /// settings are used. The current state is put back if the layout rebuild throws.
        /// </summary>
        public virtual McpSetStateResponse SetState(string state)
        {
            try
            {
                ExcelDestinationActionState actionState = null;

                if (!string.IsNullOrWhiteSpace(state))
                {
                    actionState = JsonConvert.DeserializeObject<ExcelDestinationActionState>(state);
                }

                // Blank input, the JSON literal null and a blank FilePath fail as Properties, with
                // no changes made.
                if (actionState == null || string.IsNullOrWhiteSpace(actionState!.FilePath))
                {
                    var validationResult = McpSetStateResponse.CreateFailure(new Wool.Error(
                        "ValidationError",
                        "SetState failed: The provided state does not follow the required schema (FilePath is required).",
                        "FilePath is required but was null or empty"
                        ), McpStateErrorType.Properties);
                    return validationResult;
                }

                var originalState = (ExcelDestinationActionState)GetState();

                try
                {
                    ApplyState(actionState);
                    // A null context reaches BuildDefaultLayout. If the new path has no file, the
                    // current layout is kept and the call still succeeds.
                    BuildLayout(null);
                }
                catch
                {
                    ApplyState(originalState);
                    // After rollback the exception reaches the outer catch and is reported as a
                    // DeserializationError of Schema type.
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

        /// <summary>
        /// Every setting lands before BuildLayout runs. Worksheet, StartAddress and Append go
        /// through WriterOptions, so they target whichever layout is current.
        /// </summary>
        private void ApplyState(ExcelDestinationActionState actionState)
        {
            FilePath = actionState.FilePath;
            FirstRowContainsHeaders = actionState.FirstRowContainsHeaders;
            Worksheet = actionState.Worksheet;
            WriterOptions.StartAddress = actionState.StartAddress;
            WriterOptions.Append = actionState.Append;
            WriteToMultipleFiles = actionState.WriteToMultipleFiles;
        }
    }
}
