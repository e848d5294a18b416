/*
 * Holds the options for a database delete run: whether the generated script is executed or written
 * to a file, whether a transaction wraps it, and which objects to remove. Two setters cascade.
 * Turning DropTables on also turns on primary keys, foreign keys, indexes and truncation. Turning
 * primary keys on also turns on foreign keys. Turning either off clears only that flag, so options
 * it implied earlier stay set.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Describes database delete configuration options.
/// </summary>
[ParameterContainer("Configuration", 5)]
public class DatabaseDeleteConfigurationOptions
{
    #region Action

    /// <summary>
    /// These backing fields let the DropTables and DropPrimaryKeyConstraints setters run their
    /// cascades instead of using auto-properties.
    /// </summary>
    private bool _dropTables;
    private bool _dropPrimaryKeyConstraint;

    [Parameterize(order: 10,
        Description = "This option determines how the deletion script is handled. You can choose between: \nExecuteScript: This option directly executes the generated deletion script on the database. \nWriteScriptToFile: This option generates the deletion script as a file, allowing you to review and potentially modify it before execution. ",
        ParameterLabel = "Action")]
    public DeleteActionType ActionType { get; set; } = DeleteActionType.ExecuteScript;

    [ParameterizeFilePath(11, ParameterLabel = "Output Script File Path", FileTypesAllowed = [FileType.Sql])]
    public FilePath ScriptOutputFile { get; set; } = new();

    [Parameterize(12, Description = "Enabling this option ensures the entire deletion process is treated as a single unit. If any errors occur during deletion, the entire operation is rolled back, preventing partial data loss.")]
    public bool UseTransaction { get; set; } = true;
    #endregion

    #region Action Options

    [Parameterize(14, Description = "Selecting this option permanently removes the tables along with their data, indexes, primary key constraints, and foreign key constraints. ")]
    public bool DropTables
    {
        get => _dropTables;
        set
        {
            _dropTables = value;

            // Clearing returns early and leaves dependent flags alone, e.g. setting DropTables
            // true and then false leaves DropIndexes and TruncateTables true.
            if (!value)
                return;

            // This is redundant once DropPrimaryKeyConstraints is set, because that setter also
            // sets DropForeignKeyConstraints, so the order here does not change the result.
            DropForeignKeyConstraints = true;
            DropPrimaryKeyConstraints = true;
            DropIndexes = true;
            TruncateTables = true;
        }
    }

    [Parameterize(31, Description = "Selecting this option removes the primary key constraint from the selected tables. ",
        ParameterLabel = "Drop Primary Keys")]
    public bool DropPrimaryKeyConstraints
    {
        get => _dropPrimaryKeyConstraint;
        set
        {
            _dropPrimaryKeyConstraint = value;

            if (!value)
                return;

            // Dropping a primary key needs the foreign keys that reference it gone first, so
            // enabling this forces DropForeignKeyConstraints on.
            DropForeignKeyConstraints = true;
        }
    }

    [Parameterize(45, Description = "This option removes the foreign key relationships between the tables. ",
        ParameterLabel = "Drop Foreign Keys")]
    public bool DropForeignKeyConstraints { get; set; }

    [Parameterize(47, Description = "This option specifically deletes indexes from the selected tables. This can be helpful for optimizing queries if the indexes are no longer needed. ")]
    public bool DropIndexes { get; set; }

    [Parameterize(49, Description = "This option removes all data from the tables while preserving the table structure itself.  ")]
    public bool TruncateTables { get; set; }
    #endregion
}
