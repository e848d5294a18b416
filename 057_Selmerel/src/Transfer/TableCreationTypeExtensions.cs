using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Extension methods for TableCreateAction enum.
/// </summary>
public static class TableCreationTypeExtensions
{
    /// <summary>
    /// Determines whether a table should be created based on the specified creation type, table information, and
    /// database information.
    /// </summary>
    /// <param name="type">The table creation action to evaluate. Determines whether the table is always created or created only if it
    /// does not already exist.</param>
    /// <param name="targetTableInfo">The table information used to check if the table already exists.</param>
    /// <param name="info">The database information used to check the existence of the table.</param>
    /// <returns>true if the table should be created based on the specified action and existence; otherwise, false.</returns>
    public static bool ShouldCreateTable(this TableCreateAction type, TableInfo targetTableInfo, DatabaseInfo info)
    {
        // && binds tighter than ||, so Always creates without asking the provider, and
        // IfNotExists asks once; any other action returns false.
        return type == TableCreateAction.Always ||
               type == TableCreateAction.IfNotExists && !info.GetProvider().DoesTableExist(info, targetTableInfo);
    }
}
