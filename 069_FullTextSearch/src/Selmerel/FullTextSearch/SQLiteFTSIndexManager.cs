/*
 * Writes rows into the SQLite FTS table. AddFiles walks each path and records the file itself; for
 * flow documents it also loads the document and records every action and every field reachable
 * through each action's display meta, recursing through referenced and child meta objects. Each
 * row passes through Index, which first queries for an identical row and inserts only when none
 * exists, so re-running over the same files adds no duplicates. Row and file failures are gathered
 * in _filesNotIndexed and reported together by throwing FullTextSearchIndexingError at the end,
 * while a missing table ends the run with AdvancedSearchDatabaseDeletedException. DeleteFiles
 * removes all rows for the given paths in one transaction.
 */
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Transfer;
using System.Data.SQLite;

namespace Selmerel.FullTextSearch;

internal class SQLiteFTSIndexManager : IHasDbInfo
{
    public DatabaseInfo DbInfo { get; set; }
    /// <summary>
    /// Reset at the start of each AddFiles call and filled by both Index and AddFiles; one file can
    /// be added several times, once per failed row.
    /// </summary>
    private bool                _exceptionFlag;
    private List<string>        _filesNotIndexed;
    /// <summary>
    /// Checked before each file and before each row is written; a cancelled run stops early without
    /// throwing.
    /// </summary>
    private CancellationToken   _cancelToken;


    /// <summary>
    /// The column order here must match the FTS4 table created by SQLiteFTSTableManager (Name,
    /// Type, Parent, FilePath, Keywords), because insert values are passed by position.
    /// </summary>
    private readonly Table _advancedSearchTableInfo;
    public SQLiteFTSIndexManager(DatabaseInfo dBInfo, CancellationToken cancellationToken)
    {
        DbInfo = dBInfo;
        _filesNotIndexed = new List<string>();
        _cancelToken = cancellationToken;

        _advancedSearchTableInfo = new Table { Name = DbInfo.TableName };
        _advancedSearchTableInfo.Columns.Add("Name", DataType.String);
        _advancedSearchTableInfo.Columns.Add("Type", DataType.String);
        _advancedSearchTableInfo.Columns.Add("Parent", DataType.String);
        _advancedSearchTableInfo.Columns.Add("FilePath", DataType.String);
        _advancedSearchTableInfo.Columns.Add("Keywords", DataType.String);
    }

    /// <summary>
    /// Fills Keywords from Name split into words by SearchQueryHandler, so each part of a
    /// run-together name can be matched on its own. Each call opens its own connection and commits
    /// its own transaction.
    /// </summary>
    private void ExecuteInsertQuery(FTSRecordInfo rowInfo)
    {
        object[] param = new object[]
        {
                rowInfo.Name,
                rowInfo.Type,
                rowInfo.Parent,
                rowInfo.FilePath,
                SearchQueryHandler.CreateSearchKeywordsFromFileName(rowInfo.Name)
        };

        var provider = (SqliteDbProvider)DbInfo.GetProvider();
        var insertQuery = provider.GetInsertScript(_advancedSearchTableInfo, DbInfo, param);

        using (var connection = DbInfo.CreateAndOpenConnection())
        using (var transaction = connection.BeginTransaction())
        {
            provider.ExecuteNonQuery(insertQuery, connection, transaction);
            transaction.Commit();
        }
    }

    /// <summary>
    /// Returns true when at least one row has the same FilePath, Name, Type and Parent. The
    /// parameter names and the values array are matched by position, so their orders must stay
    /// aligned.
    /// </summary>
    private bool IsPresentInIndex(FTSRecordInfo rowInfo)
    {
        var parameters = new string[] { "@filePath", "@name", "@type", "@parent" };
        var provider = (SqliteDbProvider)DbInfo.GetProvider();
        var SelectQuery = provider.GetSelectScript(_advancedSearchTableInfo, DbInfo, false);
        // The filter is appended to the generated select, and the values are bound as parameters
        // rather than placed in the SQL text.
        SelectQuery = SelectQuery + $"WHERE FilePath = {parameters[0]} AND Name = {parameters[1]} AND Type = {parameters[2]} AND Parent = {parameters[3]}";
        using (var connection = DbInfo.CreateAndOpenConnection())
        using (var command = (SQLiteCommand)provider.CreateCommand(SelectQuery, connection))
        {
            foreach (var parameter in parameters)
                provider.AddParameterType(command, parameter, CoreDbType.NVarChar);

            var values = new object[] {rowInfo.FilePath, rowInfo.Name, rowInfo.Type, rowInfo.Parent};
            provider.SetParameterValues(command, parameters, values);

            using var reader = provider.ExecuteReader(command);

            return reader.Read();
        }
    }

    /// <summary>
    /// Failures other than a missing table are recorded rather than thrown, so one bad row does not
    /// stop the rest of the file from being indexed.
    /// </summary>
    private void Index(FTSRecordInfo rowInfo)
    {
        try
        {
            if (!IsPresentInIndex(rowInfo))
                ExecuteInsertQuery(rowInfo);
        }
        catch (Exception ex) when (ex.Message != AdvancedSearchConstants.STR_SQLNoTableException + DbInfo.TableName)
        {
            // Only exceptions whose message differs from STR_SQLNoTableException followed by the
            // table name reach here; the missing-table case passes the filter by and propagates to
            // AddFiles, which ends the whole run.
            _exceptionFlag = true;
            // The relative path is what PopulateIndex later prints for each failed file.
            _filesNotIndexed.Add(JaldaLinContext.ProjectController.GetRelativePath(rowInfo.FilePath));
        }
    }

    /// <summary>
    /// Visits each child depth first: its referenced objects, then its own children, then its
    /// Elements, and each element becomes a "Field" row carrying the top-level action's parentInfo.
    /// Every Index call is preceded by a token check in the same loop, so no row is written once
    /// cancellation is seen.
    /// </summary>
    private void IndexAllMetaChildrenItems(IMetaObject meta, string filePath, string parentInfo)
    {
        foreach(IMetaObject child in meta.Children)
        {
            if (child.Referenced.Count != 0)    // Aggregation IF recursively called for all the aggregated items
                IndexAllMetaReferencedItems(child, filePath, parentInfo);
            
            if (child.Children.Count != 0)      // IF recursively called for nested sub records
                IndexAllMetaChildrenItems(child, filePath, parentInfo);
            
            foreach(var field in child.Elements)    // For all Children records in Source of an Action.
            {
                if (_cancelToken.IsCancellationRequested)
                    return;
                Index(new FTSRecordInfo(filePath, field.Name, "Field", parentInfo));
            }
        }
    }

    /// <summary>
    /// Works in tandem with IndexAllMetaChildrenItems for the Referenced list, the two calling each
    /// other to walk the whole graph under an action's display meta. A field reached by two routes
    /// yields the same row twice, and IsPresentInIndex keeps the second one out.
    /// </summary>
    private void IndexAllMetaReferencedItems(IMetaObject meta, string filePath, string parentInfo)
    {
        foreach(IMetaObject aggregated in meta.Referenced)
        {
            if (aggregated.Referenced.Count != 0)    
                IndexAllMetaReferencedItems(aggregated, filePath, parentInfo);
            
            if (aggregated.Children.Count != 0)     
                IndexAllMetaChildrenItems(aggregated, filePath, parentInfo);
            
            foreach(var field in aggregated.Elements)   // For all Aggregated Records in Source of an Action.
            {
                if (_cancelToken.IsCancellationRequested)
                    return;
                Index(new FTSRecordInfo(filePath, field.Name, "Field", parentInfo));
            }
        }
    }

    /// <summary>
    /// Returns without writing fields when the action has no display meta. The action's own
    /// Elements are written only after all referenced and child rows.
    /// </summary>
    private void IndexFields(FlowDocumentItemAction action, string filePath)
    {
        var itemGenerates = action.ItemData.GetDisplayMeta();
        if (itemGenerates == null) return;

        // Example: action "Copy" built from template "Copy" gives "Copy", while action "Backup"
        // built from template "Copy" gives "Copy: Backup".
        var parentInfo = action.ActionTemplateName == action.Name ? action.Name : $"{action.ActionTemplateName}: {action.Name}";

        if (itemGenerates.Referenced.Count != 0)
            IndexAllMetaReferencedItems(itemGenerates, filePath, parentInfo);

        if (itemGenerates.Children.Count != 0)
            IndexAllMetaChildrenItems(itemGenerates, filePath, parentInfo);
        
        foreach (var Field in itemGenerates.Elements)
        {
            if (_cancelToken.IsCancellationRequested)
                return;
            Index(new FTSRecordInfo(filePath, Field.Name, "Field", parentInfo));
        }
    }

    /// <summary>
    /// Each action becomes a row whose Type is its template name and whose Parent is the file name,
    /// followed by its field rows. ToList makes the loop run over a snapshot of Actions.
    /// </summary>
    private void IndexActionsAndFieldsOfFile(FlowDocument document, string filePath)
    {
        // The file name is the last piece left after splitting on the fifth entry of
        // STR_StringSeparators.
        var filename = filePath.Split(FTSConstantsBase.STR_StringSeparators[4]).Last();
        foreach (var action in document.Actions.ToList())
        {
            if (_cancelToken.IsCancellationRequested)
                return;
            Index(new FTSRecordInfo(filePath, action.Name, action.ActionTemplateName, filename ));
            IndexFields(action, filePath);
        }
    }

    /// <summary>
    /// Job packages are never loaded and projects always are; any other type defers to
    /// IsFlowDocument on the file type.
    /// </summary>
    private static bool IsFlowDocument(string filePath) =>
        filePath.GetFileType() switch
        {
            FileType.JobPackage => false,
                FileType.Project => true,
                _ => filePath.GetFileType().IsFlowDocument()
        };

    private void IndexFile(string filePath, string tableName)
    {
        var filename = filePath.Split(FTSConstantsBase.STR_StringSeparators[4]).Last();
        // Every file, flow document or not, gets one row with Type "FlowDocument" and the text
        // "NULL" as Parent, so GetAllIndexedFilePaths lists it and SynchronizeIndex keeps it.
        Index(new FTSRecordInfo(filePath, filename, "FlowDocument", "NULL"));

        if (_cancelToken.IsCancellationRequested)
            return;

        if(IsFlowDocument(filePath))
        {
            var document = FlowDocument.Load(filePath);
            IndexActionsAndFieldsOfFile(document, filePath);
        }
    }

    /// <summary>
    /// Indexes each path in order, collecting per-file failures and throwing
    /// FullTextSearchIndexingError once at the end if any row or file failed. On cancellation it
    /// returns before that check, so failures collected so far are not copied into notIndexedFiles.
    /// </summary>
    public void AddFiles(string[] filePaths, List<string> notIndexedFiles)
    {
        _exceptionFlag = false;
        _filesNotIndexed.Clear();

        foreach (var file in filePaths)
        {
            try
            {
                if (_cancelToken.IsCancellationRequested)
                    return;

                IndexFile(file, DbInfo.TableName);
            }
            catch (Exception Ex)
            {
                if (_cancelToken.IsCancellationRequested)
                    return;
                // A missing table ends the whole run with AdvancedSearchDatabaseDeletedException
                // and the failure list is dropped, since no further file could be written.
                if (Ex.Message == $"SQL logic error\r\nno such table: {DbInfo.TableName}")
                    throw new AdvancedSearchDatabaseDeletedException();
                _exceptionFlag = true;
                _filesNotIndexed.Add(JaldaLinContext.ProjectController.GetRelativePath(file));
            }
        }
        if (_exceptionFlag)
        {
            // The failures are copied into the caller's list before the throw, so the caller's
            // catch can still read them.
            _filesNotIndexed.ForEach(x => notIndexedFiles.Add(x));
            throw new FullTextSearchIndexingError();
        }
    }

    /// <summary>
    /// All deletes share one transaction: if any delete throws before Commit, none of the paths
    /// lose their rows. Each path removes every row with that exact FilePath, whether it is a file,
    /// action or field row.
    /// </summary>
    public void DeleteFiles(string[] filePaths)
    {
        var provider = (SqliteDbProvider)DbInfo.GetProvider();
        var deleteQuery = provider.GetDeleteScript(_advancedSearchTableInfo, DbInfo);
        // The generated delete script carries a "<Search Condition>" placeholder, which is
        // replaced with the parameterised filter.
        deleteQuery = deleteQuery.Replace("<Search Condition>", $"FilePath = @filePath");

        using (var connection = DbInfo.CreateAndOpenConnection())
        using (var transaction = connection.BeginTransaction())
        {
            foreach (var filePath in filePaths)
            {
                using var command = (SQLiteCommand)provider.CreateCommand(deleteQuery, connection, transaction);
                provider.AddParameterType(command, "@filePath", CoreDbType.NVarChar);
                provider.SetParameterValue(command, 0, filePath, DataType.String);
                provider.ExecuteNonQuery(command);
            }
            transaction.Commit();
        }
    }
}
