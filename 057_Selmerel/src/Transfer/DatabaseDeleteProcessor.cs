/*
 * Runs a database delete step. It resolves the selected tables and loads their schemas, then
 * builds one ordered list of SQL commands and either runs it on a single connection or writes it
 * to a file. The list holds, in order: an optional begin script, drops of foreign keys on
 * unselected tables that point at the selection, per-table scripts from BuildDropScripts,
 * truncates, foreign keys recreated in truncate-only mode, and an optional commit script. DbInfo
 * and DataModel are read from the shared DatabaseDeleteContext, which OnInitialize initializes
 * with the runtime context.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer;

internal class DatabaseDeleteProcessor : BackgroundTaskImpBase
{
	private readonly DatabaseDeleteContext _deleteContext;

	public DatabaseDeleteProcessor(IFlowRuntimeContext context, WorkflowItemDatabaseDelete itemDatabase) : base(context, "DatabaseDeleteProcessor")
	{
		// Uses the workflow item's own context instance.
		_deleteContext = itemDatabase.DeleteContext;
	}

	public DatabaseDeleteProcessor(IFlowRuntimeContext context, WorkflowItemDataRunBackgroundTask task) : base(context, task.Name)
	{
		// Builds the context from the task's stored XML.
		_deleteContext = task.TaskInfo.XmlToClassObject<DatabaseDeleteContext>();
	}

	protected override void OnInitialize()
	{
		_deleteContext.Initialize(Context);
		base.OnInitialize();
	}

	public override void StartTask()
	{
		var ddlCommands = new List<SqlCommandWithDescription>();
		var truncateCommands = new List<SqlCommandWithDescription>();

        try
        {
			// With a data model, tables come from the selected entities. Without one, they come
			// from the table selection, ordered by OrderByDependency and then reversed. This order
			// fixes the order of every per-table script below.
			var tables = DataModel != null
				? _deleteContext.GetTableInfosByOrder(_deleteContext.GetEntities(), false).ToArray()
				: DbDataModel.OrderByDependency(DbInfo, _deleteContext.GetTableInfos().ToArray()).AsEnumerable().Reverse().ToArray();

            var provider = DbInfo.GetProvider();
            // Tables absent from the database are skipped, so selecting a missing table raises no
            // error.
            var existingTables = tables
                .Where(item => provider.DoesTableExist(DbInfo, item))
                .ToArray();
            
            var fullTables = existingTables
                .Select(item => item.LoadTableSchema(DbInfo))
                .OfType<Table>()
                .ToArray();
            // Foreign keys on unselected tables that point at these tables.
            var outsideForeignKeys = fullTables
                .SelectMany(table => table.ReferencingForeignKeys.OfType<ForeignKey>())
                .Where(item => !fullTables.Any(selected => selected.FullName == item.Table.FullName))
                .ToArray();
            
            // The begin script is emitted only when the action is not ExecuteScript, because
            // ExecuteScripts opens a real transaction under the same UseTransaction and
            // SupportsDDLTransactions test. For example, WriteScriptToFile with both set yields a
            // file framed by begin and commit.
            if (provider.SupportsDDLTransactions && _deleteContext.DatabaseDeleteConfigurationOptions.UseTransaction
                && _deleteContext.DatabaseDeleteConfigurationOptions.ActionType != DeleteActionType.ExecuteScript)
			{
				ddlCommands.Add(new SqlCommandWithDescription(new SqlSnippet(provider.GetBeginTransaction()), "Starting transaction."));
			}

			if (_deleteContext.DatabaseDeleteConfigurationOptions.DropTables
				|| _deleteContext.DatabaseDeleteConfigurationOptions.DropForeignKeyConstraints
				|| _deleteContext.DatabaseDeleteConfigurationOptions.TruncateTables)
			{
				// Foreign keys on unselected tables that point at these tables are dropped first.
				// Otherwise they would block the drop or the truncate.
				foreach (ForeignKey foreignKey in outsideForeignKeys)
				{
					var dropScript = provider.GetDropForeignKeyScript(foreignKey);
					ddlCommands.Add(new SqlCommandWithDescription(new SqlSnippet(dropScript),
						"Dropping foreign key '{0}' from table '{1}'.", foreignKey.Name, foreignKey.Table.FullName));
				}
			}
			
            // SelectMany keeps each table's commands together, as the flags allow: its foreign
            // keys, then non-primary-key indexes, then primary key, then the table itself.
            ddlCommands.AddRange(fullTables
				.SelectMany(BuildDropScripts)
				.ToArray());

            // In truncate-only mode, the foreign keys dropped in BuildDropScripts are recreated
            // after the truncates, in reverse order, then those of unselected tables dropped above.
            if (_deleteContext.DatabaseDeleteConfigurationOptions.TruncateTables
                && !_deleteContext.DatabaseDeleteConfigurationOptions.DropTables
                && !_deleteContext.DatabaseDeleteConfigurationOptions.DropForeignKeyConstraints)
            {
				// Truncate is a separate action, but we add the foreign key recreation commands here to streamline the workflow.
                // Keeping it separate would mean that we would get into generating the scripts and then aborting the operation a time in between.
	            truncateCommands.AddRange(
		            fullTables
			            .SelectMany(table =>
				            table.ForeignKeys.Select(item =>
					            item.Create(DbInfo.GetProvider()))).Reverse().ToList());
	            // Foreign keys of unselected tables, dropped before the per-table scripts, are
	            // recreated after the selected tables' own keys.
	            truncateCommands.AddRange(outsideForeignKeys.Select(item => item.Create(DbInfo.GetProvider())));
            }

            // Truncates follow every drop, so the removed foreign keys no longer block them, and
            // recreation comes after. With TruncateTables and DropForeignKeyConstraints both set,
            // keys are dropped and tables truncated, but the keys are not recreated.
            AddTruncateTableCommands(ddlCommands);
            
			ddlCommands.AddRange(truncateCommands);

            if (provider.SupportsDDLTransactions && _deleteContext.DatabaseDeleteConfigurationOptions.UseTransaction
                && _deleteContext.DatabaseDeleteConfigurationOptions.ActionType != DeleteActionType.ExecuteScript)
			{
                ddlCommands.Add(new SqlCommandWithDescription(new SqlSnippet(provider.ScriptCommitTransaction()), "Committing transaction."));
			}

			if (_deleteContext.DatabaseDeleteConfigurationOptions.ActionType == DeleteActionType.WriteScriptToFile)
			{
				// Verify requires a non-blank ScriptOutputFile for this action; the commands,
				// including any begin and commit scripts, are written instead of run.
				SqlCommandWithDescription.WriteStatementsToFile(_deleteContext.DatabaseDeleteConfigurationOptions.ScriptOutputFile?.UncPath, ddlCommands, "Writing commands to file.", DbInfo);
				Context.AddFilePathTrace(_deleteContext.DatabaseDeleteConfigurationOptions.ScriptOutputFile?.UncPath, "Script Output File", true);
			}
			else
			{
				ExecuteScripts(ddlCommands);
			}
		}
		catch (Exception ex)
		{
			// The failure is traced with its exception details and rethrown with its original
			// stack.
			var errorMessage = "Error during database delete operation.";
			var item = new TraceItem
			{
				Message = errorMessage,
				ErrorInfo = new ErrorInfo(ex)
			};
			Context?.AddTrace(item);
			throw;
		}
	}

	private void AddTruncateTableCommands(List<SqlCommandWithDescription> commands)
	{
		// Returns unless truncate is on and drop is off; a null context or null options also fail
		// the pattern and return.
		if (_deleteContext?.DatabaseDeleteConfigurationOptions is not {TruncateTables: true, DropTables: false })
		{
			return;
		}

		// This is the inverse of StartTask's transaction test. When UseTransaction is set but the
		// provider lacks DDL transactions, StartTask emits no begin or commit, and the truncates
		// get their own pair here.
		if (_deleteContext.DatabaseDeleteConfigurationOptions.UseTransaction && !DbInfo.GetProvider().SupportsDDLTransactions)
		{
			commands.Add(new SqlCommandWithDescription(new SqlSnippet(DbInfo.GetProvider().GetBeginTransaction()), "Starting transaction."));
		}

		// Same expression as in StartTask, so the truncates run in the same table order as the
		// drops.
		var tables = DataModel != null
			? _deleteContext.GetTableInfosByOrder(_deleteContext.GetEntities(), false).ToArray()
			: DbDataModel.OrderByDependency(DbInfo, _deleteContext.GetTableInfos().ToArray()).AsEnumerable().Reverse().ToArray();

		foreach (var item in tables)
		{
			// Each table info gets the connection's database set before the existence check and
			// the truncate scripts use it.
			item.Database = DbInfo.Database;
		}

		commands.AddRange(tables.Where(item => DbInfo.GetProvider().DoesTableExist(DbInfo, item)).Select(TruncateTable));

        if (_deleteContext.DatabaseDeleteConfigurationOptions.UseTransaction && !DbInfo.GetProvider().SupportsDDLTransactions)
        {
            commands.Add(new SqlCommandWithDescription(new SqlSnippet(DbInfo.GetProvider().ScriptCommitTransaction()), "Committing transaction."));
        }
    }

	private void ExecuteScripts(IEnumerable<SqlCommandWithDescription> commands)
	{
		// Stays null when no transaction is opened. In that case each command runs on the
		// connection alone, and Commit and Rollback are skipped through ?..
		IDbTransaction transaction = null;
		using var connection = DbInfo.CreateAndOpenConnection();
		try
		{

			// Uses the same UseTransaction and SupportsDDLTransactions test as StartTask's begin
			// and commit scripts, which StartTask emits only when the action is not ExecuteScript.
			if (_deleteContext.DatabaseDeleteConfigurationOptions.UseTransaction 
				&& DbInfo.GetProvider().SupportsDDLTransactions)
			{
				TraceWriter.WriteJobTrace("Starting transaction.", TraceSeverity.Info, TraceEvent.DatabaseDelete, null);
				transaction = connection.BeginTransaction();
			}

			commands.ForEach(item =>
							 {
								 item.Run(DbInfo, Context.TraceWriter, connection, transaction);
							 });


			TraceWriter.WriteJobTrace("Committing transaction.", TraceSeverity.Info, TraceEvent.DatabaseDelete, null);
			transaction?.Commit();
		}
		catch (Exception)
		{
			if (transaction != null)
			{
				TraceWriter.WriteJobTrace("Rolling back transaction.", TraceSeverity.Error, TraceEvent.DatabaseDelete, null);
			}

			// On any failing command an open transaction is rolled back, and the exception then
			// reaches StartTask's handler.
			transaction?.Rollback();
			throw;
		}
	}

	private IEnumerable<SqlCommandWithDescription> BuildDropScripts(Table table)
	{
		TraceWriter.WriteJobTrace(TraceEvent.DatabaseDelete, $"Building drop scripts for table '{table.FullName}'.");
		// Built up lazily with Concat; nothing is generated until the caller's ToArray enumerates
		// it.
		IEnumerable<SqlCommandWithDescription> commands = [];

		if (_deleteContext.DatabaseDeleteConfigurationOptions.DropTables
		    || _deleteContext.DatabaseDeleteConfigurationOptions.DropForeignKeyConstraints
		    || _deleteContext.DatabaseDeleteConfigurationOptions.TruncateTables)
		{
			// Truncate mode also drops the table's own foreign keys; StartTask recreates them
			// after the truncates in truncate-only mode.
			commands = table.ForeignKeys.Select(item => item.Drop(DbInfo.GetProvider()));
		}

		if (_deleteContext.DatabaseDeleteConfigurationOptions.DropTables
			|| _deleteContext.DatabaseDeleteConfigurationOptions.DropIndexes)
		{
			// Primary-key indexes are left out here; they go only through the primary-key step
			// below or with the table.
			commands = commands.Concat(table.Indexes.Where(item => !item.IsPrimaryKeyConstraint)
				.Select(item => item.Drop(DbInfo.GetProvider())));
		}

		// Needs both key columns and a non-blank constraint name, so a table without a primary key
		// yields no command.
		if ( _deleteContext.DatabaseDeleteConfigurationOptions.DropPrimaryKeyConstraints 
			&& table.PrimaryKeyColumns.Length > 0 
			&& !string.IsNullOrWhiteSpace(table.PrimaryKeyConstraintName))
		{
			var dropScript = DbInfo.GetProvider().GetDropPrimaryKeyScript(table);

			var command = new SqlSchemaCommand(
				new SchemaItem(table.FullName),
				new SqlSnippet(dropScript),
				"Dropping primary key for table '{0}'.",
				table.FullName
			);

			commands = commands.Concat([command]);
		}

		if (_deleteContext.DatabaseDeleteConfigurationOptions.DropTables)
		{
			// The table drop comes last in its group, after its keys and indexes.
			commands = commands.Concat(new SqlSchemaCommand[] { table.Drop(DbInfo.GetProvider()) });
		}

        return commands;
	}

	private SqlCommandWithDescription TruncateTable(TableInfo tableInfo)
	{
		var script = DbInfo.GetProvider().GetTruncateTableScript(tableInfo);
		return new SqlCommandWithDescription(new SqlSnippet(script), "Truncating table " + tableInfo.FullName + ".");
	}

	/// <summary>
	/// Read through the context on each access rather than cached in the processor.
	/// </summary>
	private DatabaseInfo DbInfo => _deleteContext.DbInfo;
	private DataModelDocument DataModel => _deleteContext.DataModel;
}
