/*
 * Reads the FTS table back. PhraseSearch builds an FTS MATCH query from the keyword through
 * SearchQueryHandler and unions the matches on Name with those on Keywords, while ExactSearch uses
 * a LIKE substring match on Name. Both prepend rowid to a copied column list and pass the command
 * to GetSearchedFilenamesArray, which applies the type filter and the result limit.
 * GetAllIndexedFilePaths returns one entry per row, so a path repeats once for each row stored
 * under it.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Transfer;
using System.Data.SQLite;

namespace Selmerel.FullTextSearch;

internal class SQLiteFTSSearchManager : IHasDbInfo
{
    public DatabaseInfo DbInfo { get; set; }

    private readonly Table _advancedSearchTableInfo;
    public SQLiteFTSSearchManager(DatabaseInfo dBInfo)
    {
        DbInfo = dBInfo;

        _advancedSearchTableInfo = new Table { Name = DbInfo.TableName };
        _advancedSearchTableInfo.Columns.Add("Name", DataType.String);
        _advancedSearchTableInfo.Columns.Add("Type", DataType.String);
        _advancedSearchTableInfo.Columns.Add("Parent", DataType.String);
        _advancedSearchTableInfo.Columns.Add("FilePath", DataType.String);
        _advancedSearchTableInfo.Columns.Add("Keywords", DataType.String);
    }

    /// <summary>
    /// Action rows are stored with their template name as Type, so an "Action" filter accepts any
    /// Type that is neither "Field" nor "FlowDocument".
    /// </summary>
    private static bool IsAction(string typeFilter, string indexedType)
    {
        return typeFilter == "Action" && indexedType != "Field" && indexedType != "FlowDocument";
    }

    /// <summary>
    /// Column 0 is rowid, read as the int key, and columns 1 to 4 are Name, Type, Parent and
    /// FilePath. A numResults of -1 means no limit; otherwise reading stops once that many rows
    /// have passed the filter, so 5 stops after the fifth kept row however many rows were skipped.
    /// A row whose read or add throws is skipped silently.
    /// </summary>
    private static Dictionary<int, List<string>> GetSearchedFilenamesArray(
        SqliteDbProvider provider, SQLiteCommand command, string typeFilter, int numResults = -1)
    {
        Dictionary<int, List<string>> results = new Dictionary<int, List<string>>();
        using (var reader = provider.ExecuteReader(command))
        {
            while (reader.Read() && (results.Count < numResults || numResults == -1))
            {
                try
                {
                    var summaryRecord = new string[] { reader.GetString(1), reader.GetString(2), reader.GetString(3), reader.GetString(4) };

                    // typeFilter "None" keeps every row; otherwise Type must equal the filter or
                    // pass IsAction.
                    if (typeFilter == "None" || typeFilter == summaryRecord[1] || IsAction(typeFilter, summaryRecord[1]))
                        results.Add(reader.GetInt32(0), summaryRecord.ToList());
                }
                catch { }
            }
            return results;
        }
    }

    public Dictionary<int, List<string>> PhraseSearch(
        string keyword, int proximity = 10, string typeFilter = "None", int numResults = -1)
    {
        // Example: if the separators split "open file" into two tokens and proximity is 10, this
        // gives 'open* NEAR/10 file*'.
        var modifiedKeyword = SearchQueryHandler.ModifyQueryForProximitySearch(keyword, proximity);

        // Working on a copy keeps the rowid column, which FTS4 tables expose implicitly, out of
        // the shared column list.
        var tableCopy = ObjectCopier.DeepCopy(_advancedSearchTableInfo);
        tableCopy?.Columns.Insert(0, new TableColumn { Name = "rowid", DataType = DataType.String });

        var provider = (SqliteDbProvider)DbInfo.GetProvider();
        var selectQuery = provider.GetSelectScript(tableCopy, DbInfo, false);

        // With an empty or null keyword no WHERE is added, so every row is read and only the type
        // filter and the limit apply. UNION also drops rows that both branches match.
        if (!string.IsNullOrEmpty(keyword))
            selectQuery = selectQuery + $"WHERE Name MATCH @phrase\n" + "UNION\n" + provider.GetSelectScript(tableCopy, DbInfo, false) + $"WHERE Keywords MATCH @phrase";

        using (var connection = DbInfo.CreateAndOpenConnection())
        using (var command = (SQLiteCommand)provider.CreateCommand(selectQuery, connection))
        {
            if (!string.IsNullOrEmpty(keyword))
            {
                provider.AddParameterType(command, "@phrase", CoreDbType.NVarChar);
                provider.SetParameterValue(command, 0, modifiedKeyword, DataType.String);
            }

            return GetSearchedFilenamesArray(provider, command, typeFilter, numResults);
        }
    }

    public Dictionary<int, List<string>> ExactSearch(
        string keyword, int proximity = 10, string typeFilter = "None")
    {
        // Wrapping the keyword in % lets LIKE find it anywhere in Name, so "Copy" matches
        // "FileCopyStep"; SQLite's LIKE ignores ASCII case.
        var modifiedKeyword = keyword.Length > 0 ? "%" + keyword + "%" : string.Empty;

        var tableCopy = ObjectCopier.DeepCopy(_advancedSearchTableInfo);
        tableCopy?.Columns.Insert(0, new TableColumn { Name = "rowid", DataType = DataType.String });

        var provider = (SqliteDbProvider)DbInfo.GetProvider();
        var selectQuery = provider.GetSelectScript(tableCopy, DbInfo, false);

        selectQuery = selectQuery + $"WHERE Name LIKE @phrase";

        using (var connection = DbInfo.CreateAndOpenConnection())
        using (var command = (SQLiteCommand)provider.CreateCommand(selectQuery, connection))
        {
            provider.AddParameterType(command, "@phrase", CoreDbType.NVarChar);
            provider.SetParameterValue(command, 0, modifiedKeyword, DataType.String);

            return GetSearchedFilenamesArray(provider, command, typeFilter);
        }
    }

    public List<string> GetAllIndexedFilePaths()
    {
        var indexedFilesInfo = new List<string>();
        var provider = (SqliteDbProvider)DbInfo.GetProvider();
        var selectQuery = provider.GetSelectScript(_advancedSearchTableInfo, DbInfo, false);

        using (var connection = DbInfo.CreateAndOpenConnection())
        using (var command = (SQLiteCommand)provider.CreateCommand(selectQuery, connection))
        using (var reader = provider.ExecuteReader(command))
        {
            while (reader.Read())
                indexedFilesInfo.Add(reader.GetString(3));
            return indexedFilesInfo;
        }
    }
}
