/*
 * Public entry point for the full-text index. It builds one DatabaseInfo for the SQLite file
 * databasePath\databaseName.db and hands that same object to the table, index, update and search
 * managers. Most public methods delegate to a single manager and translate its failures: an
 * exception whose message is SQLite's missing-table text becomes
 * AdvancedSearchDatabaseDeletedException, and most others are wrapped in an Exception with a
 * localized message. SynchronizeIndex combines the pieces in order: make sure the table exists,
 * delete the rows of files no longer listed, then index the listed files.
 */
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.FullTextSearch;

public class SQLiteFTSProvider : IFTSProvider, IHasDbInfo
{
    public DatabaseInfo DbInfo { get; set; }
    private readonly SQLiteFTSTableManager   _TableManager;
    private readonly SQLiteFTSIndexManager   _IndexManager;
    private readonly SQLiteFTSUpdateManager  _UpdateManager;
    private readonly SQLiteFTSSearchManager  _SearchManager;

    /// <summary>
    /// Example: databasePath "data" and databaseName "search" give the connection string
    /// "URI=file:data\search.db", and the same path fills Database and FilePath. Only the index
    /// manager receives cancellationToken, so only indexing can be cancelled.
    /// </summary>
    public SQLiteFTSProvider(string databasePath, string databaseName, string tableName, CancellationToken cancellationToken)
    {
        VerifyConstructionParameters(databasePath, databaseName, tableName);

        DbInfo = new DatabaseInfo
        {
                DataProvider = DataProviderType.Sqlite,
                ConnectionString = $@"URI=file:{databasePath}\{databaseName}.db",
                TableName = tableName,
                Database = $@"{databasePath}\{databaseName}.db",
                FilePath = $@"{databasePath}\{databaseName}.db",
        };
        _TableManager = new SQLiteFTSTableManager(DbInfo);
        _IndexManager = new SQLiteFTSIndexManager(DbInfo, cancellationToken);
        _UpdateManager = new SQLiteFTSUpdateManager(DbInfo);
        _SearchManager = new SQLiteFTSSearchManager(DbInfo);
    }

    /// <summary>
    /// An empty name raises ArgumentNullException just as null does.
    /// </summary>
    private void VerifyTableParamters(string tableName)
    {
        if (string.IsNullOrEmpty(tableName))
            throw new ArgumentNullException("FTS Table Name");
    }

    /// <summary>
    /// tableOptions must be SQLiteFTSTableOptions; any other implementation fails the cast, which
    /// is wrapped as a table creation error. Because the table is created with IF NOT EXISTS,
    /// calling this on an existing table changes nothing.
    /// </summary>
    public void CreateIndex(string tableName, IFTSTableOptions tableOptions)
    {
        VerifyTableParamters(tableName);

        try
        {
            var sqliteTableOptions = (SQLiteFTSTableOptions)tableOptions;
            _TableManager.CreateFTSTable(tableName, sqliteTableOptions.Tokenizer, sqliteTableOptions.Separator);
        }
        catch (Exception ex)
        {
            throw new Exception(Messages.SQLiteFTSTableCreationError.Text, ex);
        }
    }

    public void DropIndex(string tableName)
    {
        VerifyTableParamters(tableName);

        try
        {
            _TableManager.DropFTSTable(tableName);
        }
        catch (Exception ex)
        {
            throw new Exception(Messages.SQLiteFTSTableDropError.Text, ex);
        }
    }

    public void PopulateIndex(string[] filePaths)
    {
        List<string> notIndexedFiles = new();
        try
        {
            _IndexManager.AddFiles(filePaths, notIndexedFiles);
        }
        catch (FullTextSearchIndexingError)
        {
            // Indexing failures are not rethrown. Each failed file goes once to the "Advanced
            // Search" output pane, with Distinct removing the repeats that one file's several
            // failed rows leave in the list.
            foreach (string path in notIndexedFiles.Distinct())
            {
                if (this == null)
                    return;
                IdeManager.Instance.OutputWindow.Add("Advanced Search", string.Format(Messages.AdvancedSearchCouldNotIndexTheFollowingFiles.Text, path), TraceSeverity.Error);
            }
        }
        catch (AdvancedSearchDatabaseDeletedException)
        {
            // This handler sits ahead of the general one, so the exception reaches the caller
            // unwrapped and can still be told apart from other errors.
            throw;
        }
        catch (Exception ex)
        {
            throw new Exception(Messages.SQLiteFTSIndexCreationError.Text, ex);
        }
    }

    /// <summary>
    /// DeleteFiles works in one transaction, so a failure leaves the rows of every path in the
    /// batch in place.
    /// </summary>
    public void DeleteFromIndex(string[] filePaths)
    {
        try
        {
            _IndexManager.DeleteFiles(filePaths);
        }
        catch (Exception ex)
        {
            if (ex.Message == $"SQL logic error\r\nno such table: {DbInfo?.TableName}") // Cannot verify exceptions using HResult due to AOT
                throw new AdvancedSearchDatabaseDeletedException();
            throw new Exception(Messages.SQLiteFTSIndexDeletionError.Text, ex);
        }
    }

    private void VerifyUpdateParameters(string newFilePath, string previousFilePath)
    {
        if (string.IsNullOrEmpty(newFilePath))
            throw new ArgumentNullException("New Filename");

        if (string.IsNullOrEmpty(previousFilePath))
            throw new ArgumentNullException("Previous Filename");
    }

    public void UpdateFilePathInIndex(string newFilePath, string previousFilePath)
    {
        VerifyUpdateParameters(newFilePath, previousFilePath);

        try
        {
            _UpdateManager.UpdateFilePath(newFilePath, previousFilePath);
        }
        catch (Exception ex)
        {
            if (ex.Message == $"SQL logic error\r\nno such table: {DbInfo?.TableName}") // Cannot verify exceptions using HResult due to AOT
                throw new AdvancedSearchDatabaseDeletedException();
            throw new Exception(Messages.SQLiteFTSIndexUpdateError.Text, ex);
        }
    }

    public void UpdateFileNameInIndex(string newFilePath, string previousFilePath)
    {
        VerifyUpdateParameters(newFilePath, previousFilePath);

        try
        {
            _UpdateManager.UpdateFileName(newFilePath, previousFilePath);
        }
        catch (Exception ex)
        {
            if (ex.Message == $"SQL logic error\r\nno such table: {DbInfo?.TableName}") // Cannot verify exceptions using HResult due to AOT
                throw new AdvancedSearchDatabaseDeletedException();
            throw new Exception(Messages.SQLiteFTSTableRenameError.Text, ex);
        }
    }

    /// <summary>
    /// Unlike the other methods, failures other than a missing table are swallowed and an empty
    /// dictionary is returned, so a failed search looks the same as one with no hits. The result
    /// maps each rowid to its Name, Type, Parent and FilePath.
    /// </summary>
    public Dictionary<int, List<string>> PhraseSearch(string keyword, int proximity, string typeFilter, int numResults = -1)
    {
        try
        {
            var summaryList = _SearchManager.PhraseSearch(keyword, proximity, typeFilter, numResults) ;
            return summaryList;
        }
        catch (Exception exp)
        {
            if (exp.Message == $"SQL logic error\r\nno such table: {DbInfo.TableName}") // Cannot verify exceptions using HResult due to AOT
                throw new AdvancedSearchDatabaseDeletedException();
            return new Dictionary<int, List<string>>();
        }
    }

    /// <summary>
    /// The public overload allows one drop-and-retry when synchronization fails.
    /// </summary>
    public void SynchronizeIndex(string[] filePaths) => SynchronizeIndex(filePaths, true);

    private void SynchronizeIndex(string[] filePaths, bool retryOnError)
    {
        try
        {
            // Runs on every sync, but the table is only created when it is missing, using the
            // unicode61 tokenizer with default separators.
            CreateIndex(DbInfo.TableName, new SQLiteFTSTableOptions("unicode61","default"));
            var existingFTSFilePaths = _SearchManager.GetAllIndexedFilePaths();
            // Except yields the distinct indexed paths absent from filePaths, compared as exact
            // strings, so the many rows of one file collapse to a single delete.
            var pathsToDelete = existingFTSFilePaths.Except(filePaths);
            DeleteFromIndex(pathsToDelete.ToArray());
            // Files still listed are walked again in full, and IsPresentInIndex skips rows already
            // stored, so only new rows are added.
            PopulateIndex(filePaths);
        }
        catch (Exception ex)
        {
            // On this HResult the table is dropped and the sync retried once; a retry that
            // hits the same code reports the error instead.
            if (ex.HResult == -2146233088 && retryOnError)
            {
                DropIndex(DbInfo.TableName);
                SynchronizeIndex(filePaths, false);
                return;
            }
            // Reached on the second attempt or for any other failure; the error is shown to the
            // user instead of being thrown.
            InfoBoxWPF.ShowError(Messages.AdvancedSearchCouldNotSynchonizeIndex.Text);
        }
    }

    private static void VerifyConstructionParameters(string databasePath, string databaseName, string tableName)
    {
        if (string.IsNullOrEmpty(databasePath))
            throw new ArgumentNullException("Database Path");

        if (string.IsNullOrEmpty(databaseName))
            throw new ArgumentNullException("Database Name");

        if (string.IsNullOrEmpty(tableName))
            throw new ArgumentNullException("FTS Table Name");
    }
}
