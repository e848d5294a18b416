/*
 * Holds shared string constants for database work: schema collection and column names, transaction
 * statements, dollar-prefixed tokens for query templates, and a connection string suffix for
 * read-only SQLite access.
 */
namespace Selmerel.Core;

public static class DbConstants
{
    #region Column Constants

    /// <summary>
    /// nameof makes each of these four values equal to its own identifier, so DECIMAL_DIGITS is the
    /// string "DECIMAL_DIGITS"; renaming the constant changes the value.
    /// </summary>
    public const string DECIMAL_DIGITS = nameof(DECIMAL_DIGITS);
    public const string TABLE_SCHEMA = nameof(TABLE_SCHEMA);
    public const string COLUMN_SIZE = nameof(COLUMN_SIZE);
    public const string DATA_TYPE = nameof(DATA_TYPE);
    public const string DATABASE_NAME = "DATABASE_NAME";
    public const string DATABASES = "DATABASES";
    public const string DATATYPE = "DATATYPE";
    public const string INDEXES = "INDEXES";
    public const string INDEX_COLUMNS = "INDEX_COLUMNS";
    public const string COLUMNS = "COLUMNS";
    public const string VIEWCOLUMNS = "VIEWCOLUMNS";
    public const string FOREIGNKEYS = "FOREIGNKEYS";
    public const string PRIMARYKEYS = "PRIMARYKEYS";
    public const string TABLES = "TABLES";
    public const string VIEWS = "VIEWS";
    public const string DATATYPES = "DATATYPES";
    public const string RESTRICTIONS = "RESTRICTIONS";
    public const string DDTekLicenseFileName = "DDAAA.Lic";
    public const string ODBCLicenseFileName = "IVAT.Lic";
    public const string DDTekLicensePassword = "<ddtek-license-password>";

    #endregion

    /// <summary>
    /// Each transaction statement is a verbatim string with a leading and trailing newline, so it
    /// can be joined to other SQL text without running words together.
    /// </summary>
    public const string BEGIN_TRANSACTION =
        @"
BEGIN TRANSACTION
";

    public const string COMMIT_TRANSACTION =
        @"
COMMIT TRANSACTION
";

    public const string ROLLBACK_TRANSACTION =
        @"
ROLLBACK TRANSACTION
";

    public const string Semicolon = ";";
    /// <summary>
    /// These dollar-prefixed tokens only work as markers if the template text contains exactly the
    /// same spelling.
    /// </summary>
    public const string STR_StartItem = "$StartItem";
    public const string STR_MaxItemCount = "$MaxItems";
    public const string STR_WhereClause = "$WhereClause";
    public const string STR_ConnectionString = "$ConnectionString";
    public const string STR_QueryParams = "QueryParams";
    /// <summary>
    /// Starts with a semicolon so it can be appended directly to a connection string, for example
    /// "Data Source=a.db" becomes "Data Source=a.db;Read Only=True".
    /// </summary>
    public const string SQLiteReadonly = ";Read Only=True";
    public const string STR_Public = "public";
    /// <summary>
    /// As with the column constants, nameof makes Query equal "Query" and Field1 equal "Field1".
    /// </summary>
    public const string Query = nameof(Query);
    public const string Field1 = nameof(Field1);
    public const string Field2 = nameof(Field2);
    public const string Field3 = nameof(Field3);
    public const string Field4 = nameof(Field4);
    public const string Field5 = nameof(Field5);
    public const string WhereClause = nameof(WhereClause);
}
