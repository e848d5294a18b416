/*
 * Holds the settings for importing data from files into database tables: where the files come
 * from, how they are read, and which tables receive them. Files resolves the list to import,
 * either by searching a directory or by splitting a list of names, depending on ImportSourceType.
 * Some target flags switch each other off in their setters, and SetPropertyEnabled and
 * SetPropertyVisible mirror those dependencies in the parameter editor. Verify reports settings
 * that cannot run together as errors and settings that will be ignored as warnings.
 */
using System.IO;
using System.Linq.Expressions;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
	[ParameterContainer("Source", 7, IsExpanded = true)]
	public class ImportDataFromFilesContext : DataModelOperationsContextBase
	{
		#region Constructors

		public ImportDataFromFilesContext()
		{
		}

		/// <summary>
		/// The fileNames argument is stored in FileNames.
		/// </summary>
		public ImportDataFromFilesContext(DatabaseInfo dbInfo, string fileNames)
		{
			DbInfo = dbInfo;
			FileNames = fileNames;
		}

		#endregion Constructors

		#region Source

		private const string SourceOptionsLabel = "Source";

		[Parameterize(27, Required = true,   ValueType = ParameterValueType.Directory,
			Category = SourceOptionsLabel)]
		public FilePath Directory { get; set; } = new();

		[Parameterize(31, Category = SourceOptionsLabel)]
		public string FileFilter { get; set; }

		[Parameterize(34, Category = SourceOptionsLabel)]
		public bool IncludeSubdirectories { get; set; }

		/// <summary>
		/// Chooses whether Files reads Directory with FileFilter or FileNames; the inputs of the
		/// other source are not used.
		/// </summary>
		public ImportSourceType ImportSourceType { get; set; }

		public string FileNames { get; set; } = string.Empty;

		public IEnumerable<string> Files
		{
			get
			{
				switch (ImportSourceType)
				{
					case ImportSourceType.Directory:
						SearchOption searchOption = IncludeSubdirectories ?
							SearchOption.AllDirectories :
							SearchOption.TopDirectoryOnly;
						// FileFilter and the subdirectory choice are passed unchanged to
						// FilePath.GetFiles.
						return FilePath.GetFiles(Directory.UncPath, FileFilter, searchOption);

					case ImportSourceType.FileList:
						if (string.IsNullOrWhiteSpace(FileNames))
						{
							return Array.Empty<string>();
						}

						// For example, if ';' is one of ItemSeparators, "a.csv; ;b.csv" yields
						// "a.csv" and "b.csv". Pieces are trimmed, and empty ones are dropped.
						return FileNames.Split(ItemSeparators,
							StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

					// Any other source type yields no files.
					default:
						return Array.Empty<string>();
				}
			}
		}

		#endregion Source

		#region File Reader Options

		private const string FileReaderOptionsLabel = "File Reader Options";

		/// <summary>
		/// While this is true, the row delimiter, field delimiter and text qualifier are disabled
		/// in the editor.
		/// </summary>
		[Parameterize(65, Category = FileReaderOptionsLabel)]
		public bool AutoDetectDelimiters { get; set; } = true;

		[Parameterize(68, Category = FileReaderOptionsLabel,
			 ValueType = ParameterValueType.Char)]
		public string FieldDelimiter { get; set; }

		[Parameterize(71, Category = FileReaderOptionsLabel,
			 ValueType = ParameterValueType.String)]
		public string RowDelimiter { get; set; }

		[Parameterize(74, Category = FileReaderOptionsLabel,
			 ValueType = ParameterValueType.TextQualifierValue)]
		public string TextQualifier { get; set; } = "\"";

		/// <summary>
		/// This is not read anywhere in the code shown.
		/// </summary>
		public bool UseExistingTablesIfPresent { get; set; }

		#endregion File Reader Options

		#region Target

		private const string TargetOptionsLabel = "Target";

		[Parameterize(87, Required = true, ValueType = ParameterValueType.DatabaseConnection,
			 ParameterLabel = "Destination Database Connection", Description = ParameterDescription.DataModelBase.SourceDatabaseConnection,
			Category = TargetOptionsLabel)]
		public override string DatabaseConnectionName { get; set; } = string.Empty;

		[Parameterize(85 , Category = TargetOptionsLabel)]
		public TableCreateAction CreateTableAction { get; set; }


		[ParameterizeFilePath(92,  FileTypesAllowed = new[] {FileType.XmlMappingFileX},
			ParameterLabel = "Destination Data Model Path", Description = ParameterDescription.DataModelBase.SourceDataModelFilePath,
			Category = TargetOptionsLabel)]
		public override FilePath DataModelFilePath
		{
			get => _dataModelFilePath;
			set => SetDataModelPath(value);
		}


		[Parameterize(100, ValueType = ParameterValueType.DataModelView,
			ParameterLabel = "Data Model View", Description = ParameterDescription.DataModelBase.DataModelViewName,
			Category = TargetOptionsLabel)]
		public override string DataModelViewName { get; set; } = string.Empty;

		[Parameterize(106, ValueType = ParameterValueType.Text,
			ParameterLabel = "Table Names", Description = ParameterDescription.DataModelBase.TableNames,
			Category = TargetOptionsLabel)]
		public override string TableNames { get; set; } = string.Empty;

		private bool _importWorksheetInSeparateTable;

		[Parameterize(110, Category = TargetOptionsLabel)]

		public bool ImportEachWorksheetInSeparateTable
		{
			get => _importWorksheetInSeparateTable;
			// Setting this to true clears ImportAllFilesIntoOneTable. Setting it to false leaves
			// that flag as it is.
			set
			{
				_importWorksheetInSeparateTable = value;
				if (value)
				{
					ImportAllFilesIntoOneTable = false;
				}
			}
		}

		private bool _importWorksheetInOneTable;

		[Parameterize(124, Category = TargetOptionsLabel)]
		public bool ImportAllFilesIntoOneTable
		{
			get => _importWorksheetInOneTable;
			set
			{
				// Setting this to true clears ImportInDepenencyOrder. The setters act only at the
				// moment of assignment, so the final combination depends on the order in which the
				// flags are assigned.
				_importWorksheetInOneTable = value;
				if (value)
				{
					ImportInDepenencyOrder = false;
				}
			}
		}

		/// <summary>
		/// The name is used only when ImportAllFilesIntoOneTable is true. Verify requires it in
		/// that case and warns when it is set otherwise.
		/// </summary>
		[Parameterize(138 , Category = TargetOptionsLabel)]
		public string TableName { get; set; }

		[Parameterize(139, Category = TargetOptionsLabel)]
		public bool ImportInDepenencyOrder { get; set; }

		/// <summary>
		/// This has no Parameterize attribute here. It is shown only when a data model path is set,
		/// and TableNames is shown otherwise.
		/// </summary>
		public override string EntityNames { get; set; } = string.Empty;

		/// <summary>
		/// The processor asks this which file names are supported, and it skips the rest.
		/// </summary>
		public FileSourceInfo FileSourceInfo { get; set; } = new FileSourceInfo();

		#endregion Target

		#region Methods

		/// <summary>
		/// When a connection name is set, DbInfo is resolved again from it, replacing any DbInfo
		/// passed to the constructor.
		/// </summary>
		public override void Initialize(IFlowRuntimeContext context)
		{
			// The base initialization runs first, so a connection name resolved here takes
			// precedence.
			base.Initialize(context);
			if (!string.IsNullOrWhiteSpace(DatabaseConnectionName))
			{
				DbInfo = context.GetDbInfo(DatabaseConnectionName);
			}
		}

		/// <summary>
		/// A data model path is optional for this context.
		/// </summary>
		protected override bool RequiresDataModelFilePath => false;

		public override void SetPropertyEnabled(IParameterEnableStateSetter editor)
		{
			base.SetPropertyEnabled(editor);

			// These three lines follow the setter rules. One-table import is editable only while
			// separate worksheet tables are off, dependency order only while one-table import is
			// off, and TableName only while one-table import is on.
			editor.SetEnabled(() => ImportAllFilesIntoOneTable, !ImportEachWorksheetInSeparateTable);
			editor.SetEnabled(() => ImportInDepenencyOrder, !ImportAllFilesIntoOneTable);
			editor.SetEnabled(() => TableName, ImportAllFilesIntoOneTable);

			editor.SetEnabled(() => RowDelimiter, !AutoDetectDelimiters);
			editor.SetEnabled(() => FieldDelimiter, !AutoDetectDelimiters);
			editor.SetEnabled(() => TextQualifier, !AutoDetectDelimiters);
		}

		public override void SetPropertyVisible(IParameterVisibilityStateSetter editor)
		{
			base.SetPropertyVisible(editor);

			// A null path object or an empty path counts as having no data model. In that case
			// TableNames is shown and EntityNames hidden; otherwise the reverse.
			var hasNoDataModel = string.IsNullOrEmpty(DataModelFilePath?.Path);

			editor.SetVisibility(() => EntityNames, !hasNoDataModel);
			editor.SetVisibility(() => TableNames, hasNoDataModel);
		}

		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
			base.Verify(name, verifier);

			// A DbInfo passed to the constructor satisfies this check even without a connection
			// name.
			if (string.IsNullOrWhiteSpace(DatabaseConnectionName) && DbInfo == null)
			{
				verifier.AddError(name, "Database connection name or database information is required.");
			}

			if (ImportAllFilesIntoOneTable)
			{
				if (string.IsNullOrWhiteSpace(TableName))
				{
					verifier.AddError(name, "Table name is required when ImportAllFilesIntoOneTable is true.");
				}

				// The processor lets only the first file create the shared table, and
				// CreateTableAction Always is rejected for one-table import.
				if (CreateTableAction == TableCreateAction.Always)
				{
					verifier.AddError(name, "TableCreateAction cannot be Always when ImportAllFilesIntoOneTable is true.");
				}
			}
			else
			{
				if (!string.IsNullOrWhiteSpace(TableName))
				{
					verifier.AddWarning(name, "Table name will be ignored when ImportAllFilesIntoOneTable is false.");
				}
			}

			// The processor skips files whose table is missing when CreateTableAction is Never.
			// Dependency ordering is allowed only in that mode.
			if (ImportInDepenencyOrder && CreateTableAction != TableCreateAction.Never)
			{
				verifier.AddError(name, "ImportInDepenencyOrder is applicable when CreateTableAction is Never.");
			}

			// Each source type requires its own input. The settings that belong only to the
			// directory source produce warnings, not errors, when FileList is chosen.
			if (ImportSourceType == ImportSourceType.Directory)
			{
				if (string.IsNullOrWhiteSpace(Directory?.UncPath))
				{
					verifier.AddError(name, "Directory is required when ImportSourceType is Directory.");
				}
			}

			if (ImportSourceType == ImportSourceType.FileList)
			{
				if (string.IsNullOrWhiteSpace(FileNames))
				{
					verifier.AddError(name, "File names are required when ImportSourceType is FileList.");
				}
			}

			if (ImportSourceType == ImportSourceType.FileList)
			{
				if (!string.IsNullOrWhiteSpace(FileFilter))
				{
					verifier.AddWarning(name, "FilePath", "File filter is applicable when ImportSourceType is a directory. It will be ignored when ImportSourceType is FileList.");
				}
			}

			if (ImportSourceType == ImportSourceType.FileList)
			{
				if (!string.IsNullOrWhiteSpace(Directory?.UncPath))
				{
					verifier.AddWarning(name, "FilePath", "Directory is applicable when ImportSourceType is a directory. It will be ignored when ImportSourceType is FileList.");
				}
			}

		}

		#endregion Methods
	}
}
