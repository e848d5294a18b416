/*
 * Holds the settings of a database delete step and checks them in the workflow editor. The target
 * group picks a connection, an optional data model file and a name list: entity names when a data
 * model path is set, table names when it is not. DatabaseDeleteConfigurationOptions picks what to
 * drop or truncate and whether the script is run or written to a file. Verify reports invalid
 * combinations, while SetPropertyEnabled and SetPropertyVisible adjust the editor to the current
 * values.
 */
using Selmerel.Core;
using Selmerel.Transfer.Workflow;
using System.Linq.Expressions;

namespace Selmerel.Transfer;

[ParameterContainer("Target", 7, IsExpanded = true)]
public class DatabaseDeleteContext : DataModelOperationsContextBase
{
	[Parameterize(
		14,
		ValueType = ParameterValueType.ConnectionStringReference,
		Required = true,
		ParameterLabel = "Target Database Connection",
		Description =
			"Select the existing database connection to be used. This connection should be defined in the project's shared connections.")]
	public override string DatabaseConnectionName { get; set; } = string.Empty;
	
	[Parameterize(
		26, 
		ValueType = ParameterValueType.ModelMainComboAndViewName,
        ParameterLabel = "Data Model View",
        Description = "BaseDataModelViewDescription")]
	public override string DataModelViewName { get; set; } = String.Empty;
	
	/// <inheritdoc/>
	[Parameterize(
		30,
		ValueType = ParameterValueType.MultiStringOrVariable,
		ParameterLabel = "Entity Names",
        Description =
			"Select the specific entities to include in this operation. Leave this field empty to process all entities. Only enabled if data model is provided.")]
	public override string EntityNames { get; set; } = string.Empty;

	/// <inheritdoc/>
	[Parameterize(
		34,
		ValueType = ParameterValueType.MultiStringOrVariable,
		ParameterLabel = "Table Names",
		Description =
			"Select the specific tables to include in this operation. Leave this field empty to process all tables.")]
	public override string TableNames { get; set; } = string.Empty;

	/// <summary>
	/// Initialized to a fresh instance because Verify and SetPropertyEnabled read its members
	/// without a null check.
	/// </summary>
	[ParameterContainer(40, IsExpanded = true, ParameterLabel = $"Configuration")]
	public DatabaseDeleteConfigurationOptions DatabaseDeleteConfigurationOptions{ get; set; } = new();

	/// <summary>
	/// Leaves every property at its initializer default; the other constructor sets DataModel and
	/// DbInfo directly.
	/// </summary>
	public DatabaseDeleteContext()
	{

	}

	[ParameterizeFilePath(
		18,
		FileTypesAllowed = [FileType.MetaData],
		ParameterLabel = "Target Data Model Path",
		Description = "This field specifies the location of the data model file you want to use for the deletion process."
	)]
	public override FilePath DataModelFilePath
	{
		get => _dataModelFilePath;
		// Assignments go through SetDataModelPath instead of storing the value, so that method's
		// handling runs on every set.
		set => SetDataModelPath(value);
	}

	/// <summary>
	/// False makes the data model file optional; without it, SetPropertyVisible shows TableNames
	/// instead of EntityNames.
	/// </summary>
	protected override bool RequiresDataModelFilePath => false;

	public DatabaseDeleteContext(DataModelDocument dataModel, DatabaseInfo dbInfo, string entities = null)
	{
		DataModel = dataModel;
		DbInfo = dbInfo;
		// A null entities argument is stored as an empty string, so EntityNames is never null from
		// this constructor.
		EntityNames = entities ?? string.Empty;
	}
	
	public override void Verify(string name, FlowDocumentVerifier verifier)
	{
		base.Verify(name, verifier);

		// Verify DatabaseDeleteConfigurationOptions
		if (DatabaseDeleteConfigurationOptions is { DropTables: false, DropIndexes: false, DropForeignKeyConstraints: false, DropPrimaryKeyConstraints: false, TruncateTables: false })
		{
			// Reached only when all five flags are false; with any single one set, for example
			// only TruncateTables, no error is added.
			verifier.AddError(name, "At least one of the following options must be enabled: Drop Tables, Drop Indexes, Drop Foreign Key Constraints, Drop Primary Key Constraints, Truncate Tables.");
		}

        // Entity names are checked only when the data model path has a non-blank UncPath. Every
        // name from GetEntities that is missing from DataModel.Actions is listed, comma-joined, in
        // a single error, and an empty selection skips the check.
        if (!string.IsNullOrWhiteSpace(DataModelFilePath?.UncPath))
		{
			var entities = GetEntities().ToArray();
			if (entities.Length > 0)
			{
				var notFound = entities.Where(item => !DataModel.Actions.Contains(item)).ToArray();
				if (notFound.Length > 0)
					verifier.AddError(name, "The following entities do not exist in the data model: " + string.Join(",", notFound));
			}
		}

        // With DbInfo null the lifted comparison null == false is false, so neither this error nor
        // the warning below is added until a connection is set.
        if (DbInfo?.GetProvider().SupportsDdl == false)
        {
            verifier.AddError(name, "The database provider does not support DDL operations.");
        }

        if (DbInfo?.GetProvider().SupportsDDLTransactions == false)
        {
            verifier.AddWarning(name,
                "The database provider does not support DDL transactions. The operation will not be transactional.");
        }

		if (DatabaseDeleteConfigurationOptions.ActionType == DeleteActionType.WriteScriptToFile)
		{
			// A null FilePath and a blank UncPath both count as missing.
			if (DatabaseDeleteConfigurationOptions.ScriptOutputFile == null || string.IsNullOrWhiteSpace(DatabaseDeleteConfigurationOptions.ScriptOutputFile.UncPath))
            {
				verifier.AddError(name, "When ActionType is WriteScriptToFile, ScriptOutputFile must be specified.");
            }
		}
	}

	public override void SetPropertyEnabled(IParameterEnableStateSetter editor)
	{
		base.SetPropertyEnabled(editor);

		editor.SetEnabled(() => DatabaseDeleteConfigurationOptions.ScriptOutputFile, DatabaseDeleteConfigurationOptions.ActionType == DeleteActionType.WriteScriptToFile);

        // With DropTables set, the finer options below are disabled. The foreign-key option also
        // gets a second SetEnabled call, which depends on the primary-key drop flag.
        bool dropTables = DatabaseDeleteConfigurationOptions.DropTables;
        bool hasPrimaryKeyDrop = DatabaseDeleteConfigurationOptions.DropPrimaryKeyConstraints;

        editor.SetEnabled(() => DatabaseDeleteConfigurationOptions.DropForeignKeyConstraints, !dropTables);
        editor.SetEnabled(() => DatabaseDeleteConfigurationOptions.DropForeignKeyConstraints, !hasPrimaryKeyDrop);

        editor.SetEnabled(() => DatabaseDeleteConfigurationOptions.DropPrimaryKeyConstraints, !dropTables);
        editor.SetEnabled(() => DatabaseDeleteConfigurationOptions.DropIndexes, !dropTables);
        editor.SetEnabled(() => DatabaseDeleteConfigurationOptions.TruncateTables, !dropTables);
    }

    public override void SetPropertyVisible(IParameterVisibilityStateSetter editor)
    {
        base.SetPropertyVisible(editor);

        // Visibility keys off Path, whereas Verify keys off UncPath.
        var isNullOrEmpty = string.IsNullOrEmpty(DataModelFilePath?.Path);

        editor.SetVisibility(() => this.EntityNames, !isNullOrEmpty);
        editor.SetVisibility(() => this.TableNames, isNullOrEmpty);

        // Clearing the hidden list leaves a value in only one of EntityNames or TableNames, so
        // setting or clearing the data model path discards the other selection.
        if (!isNullOrEmpty)
        {
            TableNames = string.Empty;
        }
        else
        {
            EntityNames = string.Empty;
        }
    }

    public override void SetItemSource(IParameterItemsSourceStateSetter editor, ParameterPropertyInfo parameter)
    {
        base.SetItemSource(editor, parameter);
    }
}
