/*
 * Holds the settings for exporting database tables or data model entities to files, and controls
 * how a parameter editor presents them. The source is a database connection plus either a data
 * model path with entity names or plain table names. The target is a nested
 * ExportDataTargetOptions object. The editor callbacks narrow the file type and file name choices,
 * enable or show target fields by file type, and clear the Excel-only settings when the type moves
 * away from Xlsx. Verify reports a missing connection, directory or workbook path and incompatible
 * name options, while TableInfos supplies the tables to export.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [ParameterContainer("Source", 7, IsExpanded = true)]
    public class ExportDataToFilesContext : DataModelOperationsContextBase
    {
        private const string SourceOptionsLabel = "Source";

        /// <summary>
        /// Tables supplied through the constructor or the setter. An empty array counts as unset,
        /// so the TableInfos getter computes the tables instead.
        /// </summary>
        private TableInfo[] _tableInfos = Array.Empty<TableInfo>();

        [Parameterize(
            24,
            Description = "BaseDatabaseDescription",
            ParameterLabel = "Source Database Connection",
            Category = SourceOptionsLabel,
            Required = true,
            ValueType = ParameterValueType.DatabaseConnection)]
        public override string DatabaseConnectionName { get; set; } = string.Empty;

        [Parameterize(
            36,
            Description = "BaseDataModelViewDescription",
            ParameterLabel = "Data Model View",
            Category = SourceOptionsLabel,
            ValueType = ParameterValueType.DataModelViews)]
        public override string DataModelViewName { get; set; } = string.Empty;

        [Parameterize(
            40,
            Description = "BaseEntityNameDescription",
            ParameterLabel = "Entity Names",
            Category = SourceOptionsLabel,
            ValueType = ParameterValueType.TableList)]
        public override string EntityNames { get; set; } = string.Empty;

        [Parameterize(
            44,
            Description = "BaseTableNameDescription",
            Category = SourceOptionsLabel,
            ParameterLabel = "Table Names",
            ValueType = ParameterValueType.TableList)]
        public override string TableNames { get; set; } = string.Empty;

        /// <summary>
        /// Nested target settings. The editor callbacks below reach its FileType, Directory,
        /// ExcelFilePath and other properties through lambdas.
        /// </summary>
        [ParameterContainer(
            61,
            ParameterLabel = "Target",
            IsExpanded = true)]
        public ExportDataTargetOptions ExportDataTargetOptions { get; set; } = new();

        /// <summary>
        /// Allows creation without arguments, as when the processor rebuilds this context from task
        /// XML. TableInfos then starts empty.
        /// </summary>
        public ExportDataToFilesContext()
        {
        }

        public ExportDataToFilesContext(DatabaseInfo dbInfo, TableInfo[]? tableInfos = default)
        {
            DbInfo = dbInfo;
            // A null argument becomes an empty array, so the getter's computed fallback applies.
            TableInfos = tableInfos ?? Array.Empty<TableInfo>();
        }

        [ParameterizeFilePath(
            28,
            Description = "BaseDataModelPathDescription",
            ParameterLabel = "Source Data Model Path",
            FileTypesAllowed = [FileType.SelmerelDataModel],
            Category = SourceOptionsLabel)]
        public override FilePath? DataModelFilePath
        {
            get => _dataModelFilePath;
            // Writes go through SetDataModelPath, while reads return the backing field directly.
            set => SetDataModelPath(value);
        }
        
        /// <summary>
        /// Excluded from XML. A context restored from XML therefore derives its tables again in the
        /// getter.
        /// </summary>
        [XmlIgnore]
        public TableInfo[] TableInfos
        {
            get
            {
                // An explicitly supplied, non-empty array always takes precedence.
                if (_tableInfos is { Length: > 0 })
                {
                    return _tableInfos;
                }

                // Without a data model, the tables come from GetTableInfos. With one, each entity
                // name from GetEntities is mapped to its table. The result is built again on every
                // read and is not stored.
                return DataModel is null
                    ? GetTableInfos().ToArray()
                    : GetEntities().Select(item => DataModel.GetTableInfo(item)).ToArray();
            }
            set => _tableInfos = value;
        }

        /// <summary>
        /// A data model path is optional for this operation, because plain table names can be
        /// exported without one.
        /// </summary>
        protected override bool RequiresDataModelFilePath => false;
        
        public override void OnParameterValueChanged(
            IPropertyEditorHelper editor,
            ParameterPropertyInfo parameter,
            object newValue,
            object oldValue)
        {
            base.OnParameterValueChanged(editor, parameter, newValue, oldValue);

            // FileType lives inside the nested target options. The match therefore also accepts
            // any parameter whose name contains FileType and whose type is OutputFileType.
            if (parameter.Name == nameof(ExportDataTargetOptions.FileType)
                || (parameter.Name.Contains(nameof(ExportDataTargetOptions.FileType))
                    && parameter.PropertyType == typeof(OutputFileType)))
            {
                // Both values must be OutputFileType. When either value is missing or of another
                // type, the handler changes nothing.
                if (newValue is not OutputFileType currentValue)
                {
                    return;
                }

                if (oldValue is not OutputFileType lastValue)
                {
                    return;
                }

                // Leaving Xlsx clears the Excel-only settings. For example, a change from Xlsx to
                // Csv sets WriteToMultipleWorksheets to false and ExcelFilePath to null, so Verify
                // does not then report the multiple-worksheets error.
                if (lastValue == OutputFileType.Xlsx && currentValue != OutputFileType.Xlsx)
                {
                    ExportDataTargetOptions.WriteToMultipleWorksheets = false;
                    ExportDataTargetOptions.ExcelFilePath = null;
                }
            }
        }
        
        
        public override void SetItemSource(IParameterItemsSourceStateSetter editor, ParameterPropertyInfo parameter)
        {
            base.SetItemSource(editor, parameter);

            if (parameter.PropertyType == typeof(OutputFileType)
                || parameter.Name == nameof(ExportDataTargetOptions.FileType)
                || (parameter.Name.Contains(nameof(ExportDataTargetOptions.FileType))))
            {
                // Of all the OutputFileType values, the dropdown offers only Csv and Xlsx.
                var allValues = Enum.GetValues<OutputFileType>();
                var source = allValues
                    .Where(v => v == OutputFileType.Csv || v == OutputFileType.Xlsx)
                    .ToArray();

                editor.SetItemSource(() => ExportDataTargetOptions.FileType, source);
            }

            if (parameter.PropertyType == typeof(OutputFileNameType)
                || parameter.Name == nameof(ExportDataTargetOptions.OutputFileNameType)
                || (parameter.Name.Contains(nameof(ExportDataTargetOptions.OutputFileNameType))))
            {
                // EntityName is offered only when a data model path is set. This matches the
                // Verify rule that rejects EntityName without one.
                var dataModelIsSpecified = !string.IsNullOrWhiteSpace(DataModelFilePath?.Path);

                var allValues = Enum.GetValues<OutputFileNameType>();
                var source = dataModelIsSpecified ? allValues : allValues
                    .Where(v => v != OutputFileNameType.EntityName)
                    .ToArray();

                editor.SetItemSource(() => ExportDataTargetOptions.OutputFileNameType, source);
            }
        }

        public override void SetPropertyEnabled(IParameterEnableStateSetter editor)
        {
            base.SetPropertyEnabled(editor);

            var isExcel = ExportDataTargetOptions.FileType == OutputFileType.Xlsx;
            // Directory is disabled only for Xlsx with multiple worksheets, where every table goes
            // into the single ExcelFilePath. For example, Csv keeps Directory enabled whatever the
            // worksheet flag says.
            editor.SetEnabled(() => ExportDataTargetOptions.Directory, !isExcel || !ExportDataTargetOptions.WriteToMultipleWorksheets);
            editor.SetEnabled(() => ExportDataTargetOptions.ExcelFilePath, ExportDataTargetOptions.WriteToMultipleWorksheets);
        }

        public override void SetPropertyVisible(IParameterVisibilityStateSetter editor)
        {
            base.SetPropertyVisible(editor);
            // This flag is true when no data model path is set. In that case Table Names is shown
            // and Entity Names is hidden, and the reverse applies once a path exists.
            bool isDataModelSpecified = string.IsNullOrEmpty(DataModelFilePath?.Path);
            editor.SetVisibility(() => EntityNames, !isDataModelSpecified);
            editor.SetVisibility(() => TableNames, isDataModelSpecified);

            // The worksheet flag and the workbook path are shown only for Xlsx.
            var isExcel = ExportDataTargetOptions.FileType == OutputFileType.Xlsx;
            editor.SetVisibility(() =>  ExportDataTargetOptions.WriteToMultipleWorksheets, isExcel);
            editor.SetVisibility(() =>  ExportDataTargetOptions.ExcelFilePath, isExcel);

            // The delimiter and qualifier fields matter only for Csv output.
            var isDelimited = ExportDataTargetOptions.FileType == OutputFileType.Csv;
            editor.SetVisibility(() => ExportDataTargetOptions.FieldDelimiter, isDelimited);
            editor.SetVisibility(() => ExportDataTargetOptions.RowDelimiter, isDelimited);
            editor.SetVisibility(() => ExportDataTargetOptions.TextQualifier, isDelimited);
            
            // RowSize is shown only for Parquet, and the compression choice for both Parquet and
            // Avro.
            var isParquet = ExportDataTargetOptions.FileType == OutputFileType.Parquet;
            var isAvro = ExportDataTargetOptions.FileType == OutputFileType.Avro;
            editor.SetVisibility(() => ExportDataTargetOptions.RowSize, isParquet);
            editor.SetVisibility(() => ExportDataTargetOptions.CompressionMethod, isParquet|| isAvro);
            
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // A connection name is not needed when DbInfo is already set, for example through the
            // constructor.
            if (string.IsNullOrWhiteSpace(DatabaseConnectionName) && DbInfo is null)
            {
                verifier.AddError(name, "Database connection is not specified.");
            }

            if (ExportDataTargetOptions.WriteToMultipleWorksheets && ExportDataTargetOptions.FileType != OutputFileType.Xlsx)
            {
                verifier.AddError(name, "Write to multiple worksheets is only supported for excel file type.");
            }

            // Only one destination is checked. With multiple worksheets it is the workbook path,
            // otherwise it is the output directory, mirroring how the processor's GetFilePath
            // chooses its path.
            if (ExportDataTargetOptions.WriteToMultipleWorksheets)
            {
                if (string.IsNullOrWhiteSpace(ExportDataTargetOptions.ExcelFilePath?.UncPath))
                {
                    verifier.AddError(name, "When write to multiple worksheets is selected, ExcelFilePath must be provided.");
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(ExportDataTargetOptions.Directory?.UncPath))
                {
                    verifier.AddError(name, "Directory is not specified.");
                }
            }

            // EntityName needs a data model to resolve entities, so it is rejected without a model
            // path.
            if (ExportDataTargetOptions.OutputFileNameType == OutputFileNameType.EntityName)
            {
                if (string.IsNullOrWhiteSpace(DataModelFilePath?.Path))
                {
                    verifier.AddError(name, "EntityName option for Output File Name Type requires Source Data Model Path to be specified. Please select a different option from the Output File Name Type dropdown.");
                }
            }
        }
    }
}
