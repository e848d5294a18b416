/*
 * Creates and drops the FTS4 virtual table that the index and search managers read and write, each
 * statement running in its own committed transaction.
 */
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Transfer;

namespace Selmerel.FullTextSearch;

internal class SQLiteFTSTableManager : IHasDbInfo
{
    public DatabaseInfo DbInfo { get; set; }

    public SQLiteFTSTableManager(DatabaseInfo dBInfo)
    {
        DbInfo = dBInfo;
    }

    /// <summary>
    /// This is true only for a non-blank separator other than "default", and only then is a separators
    /// option added.
    /// </summary>
    static bool HasNonDefaultSeparator(string separator)
        => separator != "default" && !string.IsNullOrWhiteSpace(separator);

    /// <summary>
    /// Example: tokenizer "unicode61" with separator "-" yields tokenize = unicode61
    /// "separators=-", while "default" leaves the tokenizer as given. Because of IF NOT EXISTS a
    /// repeat call does nothing, so the options only take effect when the table is first created.
    /// </summary>
    public void CreateFTSTable(string tableName, string tokenizer = "unicode61", string separator = "default")
    {
        if (HasNonDefaultSeparator(separator))
            tokenizer += $" \"separators={separator}\"";

        var provider = (SqliteDbProvider)DbInfo.GetProvider();
        // Doubling embedded quotes keeps the name a single quoted identifier, so a"b becomes
        // "a""b".
        var quotedTableName = "\"" + tableName.Replace("\"", "\"\"") + "\"";
        // This column order must match the Table definitions in the index and search managers,
        // which address columns by position.
        var createTableQuery = $"CREATE VIRTUAL TABLE IF NOT EXISTS {quotedTableName} USING FTS4(Name, Type, Parent, FilePath, Keywords, tokenize = {tokenizer})";

        using (var connection = DbInfo.CreateAndOpenConnection())
        using (var transaction = connection.BeginTransaction())
        {
            provider.ExecuteNonQuery(createTableQuery, connection, transaction);
            transaction.Commit();
        }
    }

    public void DropFTSTable(string tableName)
    {
        // The provider needs only the name to build the DROP statement.
        var tableInfo = new TableInfo { Name = tableName };

        var provider = (SqliteDbProvider)DbInfo.GetProvider();
        var dropTableQuery = provider.GetDropTableScript(tableInfo);

        using (var connection = DbInfo.CreateAndOpenConnection())
        using (var transaction = connection.BeginTransaction())
        {
            provider.ExecuteNonQuery(dropTableQuery, connection, transaction);
            transaction.Commit();
        }
    }
}
