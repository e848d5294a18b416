/*
 * Imports files into database tables by building one dataflow document per file item. OnInitialize
 * takes the items from FileImportSourceActionBuilder and rejects duplicate base names unless
 * worksheets go to separate tables. When dependency order is requested, it also sorts the items by
 * table insert order. SkipThisItem filters out unsupported items, and under CreateTableAction
 * Never it filters out items whose table is missing. BuildDocumentToRun then wires a file reader
 * to a database destination named after the file or worksheet, or to the single configured table.
 * Item names may contain '#' followed by a worksheet part.
 */
using System.IO;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer;

/// <summary>
/// A processor that reads data from multiple files and imports the data to database tables.
/// </summary>
internal class ImportDataFromFilesProcessor : BackgroundTaskLoopProcessorBase
{
	/// <summary>
	/// This is null until OnInitialize assigns it; until then, Items falls back to the builder's
	/// list.
	/// </summary>
	private List<string> orderedFiles;
	private readonly ImportDataFromFilesContext _importContext;
	private readonly FileImportSourceActionBuilder _actionBuilder;
	/// <summary>
	/// This is cleared after the first document is built, so with one shared table only the first
	/// file can create it.
	/// </summary>
	private bool _isFirstItem = true;

	/// <summary>
	/// Creates a new instance of <see cref="ImportDataFromFilesProcessor"/>.
	/// </summary>
	/// <param name="context">The context in which the workflow is run.</param>
	/// <param name="task">The task which invokes this processor.</param>
	public ImportDataFromFilesProcessor(WorkflowRuntimeContext context, WorkflowItemDataDataImportFromFiles task)
		: base(context, task.Name)
	{
		_importContext = task.ImportContext;
		// Initialization can replace DbInfo from the connection name before the action builder
		// receives the context.
		_importContext.Initialize(context);
		_actionBuilder = new FileImportSourceActionBuilder(_importContext);
	}

	public ImportDataFromFilesProcessor(WorkflowRuntimeContext context, WorkflowItemDataRunBackgroundTask task)
		: base(context, task.Name)
	{
		_importContext = XmlConverter.XmlToClassObject<ImportDataFromFilesContext>(task.TaskInfo);
		_importContext.Initialize(context);
		_actionBuilder = new FileImportSourceActionBuilder(_importContext);
	}

	private DatabaseInfo DbInfo => _importContext.DbInfo;

	#region Methods

	protected override void OnInitialize()
	{
		base.OnInitialize();

		var items = _actionBuilder.Items.ToArray();

		// Items are keyed by base name. For example, 'a.csv' in two folders, or 'book.xlsx#S1' and
		// 'book.xlsx#S2', share the base names 'a' and 'book'. The dictionary then has fewer
		// entries than the item array, which triggers the error below.
		var distinctFiles = items
							.DistinctBy(fileName => GetFileBaseName(fileName))
							.ToDictionary(fileName => GetFileBaseName(fileName), item => item,
								StringComparer.CurrentCultureIgnoreCase);

		if (!_importContext.ImportEachWorksheetInSeparateTable && items.Length != distinctFiles.Count)
		{
			throw new TransferException(
				"There are duplicate file names in the list of files to import. " +
				"Please make sure that all file names are unique.");
		}

		if (_importContext.ImportInDepenencyOrder)
		{
			// Table names come from the context's Files list and are paired with the connection's
			// schema.
			var tableInfos = _importContext.Files.Select(fileName =>
			{
				var name = Path.GetFileNameWithoutExtension(fileName);
				return new TableInfo(name, DbInfo.Schema);
			});

			// With a data model, entity order decides the sequence. Otherwise the database's
			// insert order for those tables decides it. The files are then ordered by their matching
			// table; files with no table keep their order at the end.
			var orderedTables = _importContext.DataModel != null
				? _importContext.GetEntitiesByOrder(_importContext.GetEntities(), isInsertOrder: true)
				: DataModelDocument.GetTableInfosByInsertOrder(DbInfo, tableInfos)
					.Select(t => t.FullName)
					.ToList();

			// For example, tables ordered [Customer, Order] and items [order.csv, customer.csv,
			// notes.csv] give [customer.csv, order.csv, notes.csv]. Distinct keeps an item matched
			// by two table names only once.
			orderedFiles = orderedTables
				.SelectMany(name => items.Where(item => MatchesTable(item, name)))
				.Distinct()
				.ToList();
			orderedFiles.AddRange(items.Except(orderedFiles));
			return;
		}

		orderedFiles = items.ToList();
	}

	/// <summary>
	/// If OnInitialize has not run, the builder's unsorted items are used.
	/// </summary>
	protected override IEnumerable<string> Items => orderedFiles ?? _actionBuilder.Items;

	protected override bool SkipThisItem(object itemName)
	{
		// Non-string names, blank names and unsupported file types are skipped without a trace
		// message.
		if (itemName is not string fileName ||
		    string.IsNullOrWhiteSpace(fileName) ||
		    !_importContext.FileSourceInfo.IsSupportedFile(fileName))
		{
			return true;
		}

		// Table existence is checked only when tables are never created.
		if (_importContext.CreateTableAction == TableCreateAction.Never)
		{
			// For example, 'c:\in\book.xlsx#Sales' targets table 'Sales', and 'c:\in\orders.csv'
			// targets 'orders'. BuildDocumentToRun derives the same name.
			var wrapperParts = fileName.Split('#');
			string sheetName= wrapperParts.Length > 1
				? Path.GetFileNameWithoutExtension(wrapperParts[1])
				: null;
			string baseName = sheetName ?? Path.GetFileNameWithoutExtension(fileName);

			TableInfo destTableInfo;
			bool tableExists = true;

			if (_importContext.ImportAllFilesIntoOneTable)
			{
				destTableInfo = TableInfo.CreateFromFullName(
					_importContext.TableName,
					_importContext.DbInfo.GetProvider().GetDefaultSchema(_importContext.DbInfo));
			}
			else
			{
				string targetSchema = GetTargetSchema(_importContext.DbInfo);
				destTableInfo = new TableInfo(baseName, targetSchema);
			}

			// No existence check is made for Google BigQuery, so the table counts as present.
			if (DbInfo.GetProvider().ProviderType != DataProviderType.GoogleBigQuery)
			{
				tableExists = DbInfo.GetProvider().DoesTableExist(DbInfo, destTableInfo);
			}

			if (!tableExists)
			{
				string tableName = _importContext.ImportAllFilesIntoOneTable
					? _importContext.TableName
					: destTableInfo.FullName;

				Context.TraceWriter?.Write(new TraceItem(TraceEvent.ItemSkipped,
					$"Skipping file '{fileName}' because table '{tableName}' does not exist in the database. " +
					$"Table creation is set to 'Never', so the table must exist before importing.")
				{
					Severity = TraceSeverity.Warning
				});
				return true;
			}
		}

		return false;
	}

	protected override DataflowDocument BuildDocumentToRun(string itemName)
	{
		// The worksheet part after '#' overrides the file name as the table name, the same rule
		// SkipThisItem uses.
		var itemNameParts = itemName.Split('#');
		string sheetName= itemNameParts.Length > 1
			? Path.GetFileNameWithoutExtension(itemNameParts[1])
			: null;

		// For example, 'c:\in\orders.csv' gives the dataflow name 'c:\in\orders.df'.
		var dataflowName = Path.ChangeExtension(itemName.Replace('#', '_'), ".df");

		var document = new DataflowDocument
		{
			Name = dataflowName
		};

		var itemAction = _actionBuilder.CreateReadFromFileAction(itemName, Context);

		document.AddAction(itemAction);

		string baseName = sheetName ?? Path.GetFileNameWithoutExtension(itemName);
		string validName = Common.MakeValidName(baseName);

		// A DbInfo that fails IsValid is replaced by the shared connection manager's entry for the
		// connection name. A null DbInfo is left as it is.
		if (_importContext.DbInfo is not null && !_importContext.DbInfo.IsValid())
		{
			_importContext.DbInfo = AddSharedConnectionInfo();
		}

		TableInfo table;

		if (_importContext.ImportAllFilesIntoOneTable)
		{
			table = TableInfo.CreateFromFullName(
				_importContext.TableName,
				_importContext.DbInfo.GetProvider().GetDefaultSchema(_importContext.DbInfo));
		}
		else
		{
			string targetSchema = GetTargetSchema(_importContext.DbInfo);
			table = new TableInfo(baseName, targetSchema);
		}

		bool createNewTable = _importContext.CreateTableAction.ShouldCreateTable(table, _importContext.DbInfo);

		// With one shared table, only the first built document may create it, and later files
		// write into it.
		if (_importContext.ImportAllFilesIntoOneTable && !_isFirstItem)
		{
			createNewTable = false;
		}

		var endActionDef = createNewTable
			? DynamicActionBuilder.CreateEmptyDbTableDestination(_importContext.DbInfo, table)
			: DynamicActionBuilder.CreateDbDestination(_importContext.DbInfo, table);

		// The builder's name is saved before renaming, so Rename receives both the old name and
		// the new 'DbDestination_' name.
		string endActionName = endActionDef.Name;
		endActionDef.Name = "DbDestination_" + validName;

		var endAction = (DataflowItemDataDestinationDatabase)endActionDef.ItemData;
		// The destination gets one write port per action and only the Insert port.
		endAction.PortType = WritePortType.OneForEachAction;
		endAction.WritePorts = WritePorts.Insert;
		endAction.Rename(endActionName, endActionDef.Name);

		var dbLayout = endAction.DbLayout;
		var writerOptions = dbLayout.WriterOptions;
		writerOptions.CreateNewTable = createNewTable;

		// The destination is inserted after the read action, and the call blocks until that
		// asynchronous insert finishes.
		document.InsertAction(endActionDef, itemAction.Name, DropAction.InsertAfter, null, true, null).Wait();

		_isFirstItem = false;

		return document;
	}

	private bool MatchesTable(string item, string tableName)
	{
		var baseName = GetFileBaseName(item);
		// An item matches either the bare table name or the schema-qualified full name,
		// case-insensitively under the current culture.
		return string.Equals(baseName, tableName, StringComparison.CurrentCultureIgnoreCase) ||
		       string.Equals(new TableInfo(baseName, DbInfo.Schema).FullName, tableName,
			       StringComparison.CurrentCultureIgnoreCase);
	}

	private DatabaseInfo AddSharedConnectionInfo()
	{
		return Context.SharedConnectionManager.GetDbInfo(_importContext.DatabaseConnectionName);
	}

	internal static string GetFileBaseName(string fileName)
	{
		// For example, 'c:\in\book.xlsx#Sales' gives 'book', and 'c:\in\orders.csv' gives
		// 'orders'.
		if (fileName.Contains('#'))
		{
			fileName = fileName.Split('#')[0];
		}

		return Path.GetFileNameWithoutExtension(fileName);
	}

	#endregion Methods
}
