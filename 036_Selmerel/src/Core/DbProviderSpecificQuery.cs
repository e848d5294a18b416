/*
 * Holds composite format strings for metadata queries, whose numbered placeholders such as {0} are
 * filled before execution.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public static class DbProviderSpecificQuery
{
    /// <summary>
    /// {0} takes the schema and {1} the table, each inside single quotes.
    /// </summary>
    public const string PostgresGetColumnNamesP0P1 = """SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = '{0}' AND TABLE_NAME = '{1}';""";

    public const string SqlServerGetColumnNamesP0 = """SELECT COL.NAME FROM SYS.COLUMNS COL INNER JOIN SYS.TABLES TAB ON TAB.OBJECT_ID = COL.OBJECT_ID AND TAB.NAME = '{0}' AND TAB.TYPE = 'U'""";

    public const string GetComponentTypesP0P1 = """SELECT {0} FROM {1}""";
}
