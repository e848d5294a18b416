/*
 * Runs a similarity search over a relational database that stores embeddings and serves the
 * results through the DbReaderBase record interface. The constructor selects the search fields in
 * type-priority order, resolves an embedding provider and a provider-specific SQL builder, and for
 * SQLite creates a handler that prepares the session and rewrites queries. ExecuteReader runs one
 * query per field, with _currentField steering GetSqlDom and GetSql. It merges the results into
 * one DataTable, numbers rows within each SearchBasedOn group, aligns columns with the layout, and
 * optionally re-ranks before handing out a data reader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.VectorDb.Embedding;
using Newtonsoft.Json.Linq;

namespace Selmerel.Transfer;

internal class VectorDbReader : DbReaderBase
{
    protected readonly VectorSourceTransformationParameters _parameters;
    protected readonly DataflowItemDataQueryVectorDatabase _itemData;
    protected readonly VectorSearchOptions _searchOptions;
    /// <summary>
    /// Holds only fields that have a layout field, sorted by GetFieldPriority and materialized once
    /// in the constructor.
    /// </summary>
    protected IEnumerable<VectorSearchField> _embeddingFields;
    /// <summary>
    /// ExecuteQueriesForAllFields sets this before each GetSql call. GetSqlDom adds the vector
    /// search only while it is non-null.
    /// </summary>
    protected VectorSearchField _currentField;
    protected VectorDbSqlQueryBuilder QueryBuilder;
    private IVectorDbProviderHandler _providerHandler;
    private readonly IVectorEmbeddingProvider _injectedEmbeddingProvider;
    private IVectorEmbeddingProvider _embeddingProvider;
    protected DbLayout _Layout;
    protected IDbProvider Provider => Layout.ReaderOptions.DbInfo.GetProvider();

    public DbLayout Layout { get => _Layout; set => _Layout = value; }


    public VectorDbReader(DataflowItemDataQueryVectorDatabase itemData, IFlowRuntimeContext context, VectorSourceTransformationParameters parameters, IVectorEmbeddingProvider embeddingProvider = null)
        : base(itemData.DbLayout, context)
    {
        Context = context;
        _Layout = itemData.DbLayout;
        _itemData = itemData;
        _parameters = parameters;
        _searchOptions = itemData.VectorSearchOptions;
        _injectedEmbeddingProvider = embeddingProvider;
        _embeddingFields = GetEmbeddingSearchFields();
        // Resolves the embedding provider here, so a missing connection configuration makes
        // construction fail rather than the first read.
        QueryBuilder = GetQueryBuilder();
        // Needs _embeddingFields, so it runs after they are computed.
        InitializeProviderHandler();
    }

    private void InitializeProviderHandler()
    {
        // Only SQLite gets a handler. For every other provider it is null, and the setup and
        // query-adjust steps do nothing.
        _providerHandler = Provider.ProviderType switch
        {
            DataProviderType.Sqlite => new SqliteVectorDbHandler(_embeddingFields, Layout, Provider),
            _ => null
        };
    }
    
    private void SetupVectorSearchEnvironment()
    {
        _providerHandler?.SetupSearchEnvironment();
    }

    private string AdjustQueryForProvider(string sql)
    {
        // Falls back to the unchanged SQL when there is no handler or the handler returns null.
        return _providerHandler?.AdjustSearchQuery(_currentField, sql) ?? sql;
    }
    
    protected override bool IsTableReader => true;

    public override SqlQuery GetSqlDom()
    {
        // Both steps change the shared layout: a missing AddToSelect becomes all-true, then the
        // SimilarityScore column is switched off so the base query does not select it.
        EnsureSelectAllFields();
        ExcludeSimilarityScoreField();

        var query = base.GetSqlDom();
        if (_currentField != null)
        {
            return QueryBuilder.BuildQuery(query, _currentField);
        }

        return query;
    }

    protected override void ExecuteReader()
    {
        SetupVectorSearchEnvironment();
        
        DataTable combinedTable = ExecuteQueriesForAllFields();

        combinedTable = AddRankingColumn(combinedTable);

        SyncVectorColumns(combinedTable);

        // Re-ranking applies only when more than one field was searched. With a single field the
        // merged table is read as is.
        _Reader = _searchOptions.ReRankResults && _embeddingFields.Count() > 1
            ? ReRankResults(combinedTable)
            : combinedTable.CreateDataReader();

        LogQueryUri();
        CurrentRecordNumber = 0;
    }
    
    protected override IDbConnection CreateAndOpenConnection(DatabaseInfo dbInfo)
    {
        // Without a runtime context the connection is opened directly from the database info
        // instead of through the base class.
        return Context != null ? base.CreateAndOpenConnection(dbInfo) :
            dbInfo.CreateAndOpenConnection();
    }

    public override string GetSql()
    {
        var query = GetSqlDom();

        if (!string.IsNullOrWhiteSpace(_parameters?.WhereClause))
        {
            // The optional parameter snippet is added to the WHERE of the query after the builder
            // has shaped it.
            query.Where.AddSnippet(_parameters.WhereClause);
        }

        return Layout.DbInfo.GenerateSql(query);
    }

    #region Setup
    private IEnumerable<VectorSearchField> GetEmbeddingSearchFields()
    {
        // Search fields without a layout field are dropped. OrderBy is stable, so fields of equal
        // priority keep their configured order, e.g. FullText, Vector, SVector become SVector,
        // Vector, FullText.
        return _searchOptions.SearchFields
            .Where(item => item.LayoutField != null)
            .OrderBy(item => GetFieldPriority(item.LayoutField.CoreDbType))
            .ToList();
    }

    private VectorDbSqlQueryBuilder GetQueryBuilder()
    {
        var embeddingProvider = GetEmbeddingProvider();
        var dbProvider = Layout.ReaderOptions.DbInfo.GetProvider();

        // Any provider type other than SQLite or PostgreSQL throws NotSupportedException, during
        // construction.
        return dbProvider.ProviderType switch
        {
            DataProviderType.Sqlite => new SqliteQueryBuilder(_searchOptions, Layout, embeddingProvider, _parameters),
            DataProviderType.PostgreSql => new PostgreSqlQueryBuilder(_searchOptions, Layout, embeddingProvider, _parameters),
            _ => throw new NotSupportedException($"The provider type {dbProvider.ProviderType} is not supported.")
        };
    }
    #endregion

    #region SQL Handling
    private void EnsureSelectAllFields()
    {
        if (Layout.AddToSelect == null)
        {
            Layout.AddToSelect = new BitArray(Layout.Fields.Count, true);
        }
    }

    private void ExcludeSimilarityScoreField()
    {
        var index = Layout.DbFields.IndexOf(item => item.ColumnName == "SimilarityScore");
        // When no column is named SimilarityScore, nothing changes.
        if(index != -1)
            Layout.AddToSelect[index] = false;
    }
    #endregion

    #region Query Execution
    private DataTable ExecuteQueriesForAllFields()
    {
        DataTable combinedTable = new DataTable();

        foreach (var field in _embeddingFields)
        {
            _currentField = field;
            // GetSql reads _currentField, so each pass yields the query for this field.
            var queryString = GetSql();

            TraceWriter.WriteJobTraceSql(TraceEvent.QueryMetrics, string.Format(Localizable.Strings.ExecutingQueryForSourceP0, Name), queryString);
            DataTable fieldResults = ExecuteQuery(queryString);

            if (combinedTable.Columns.Count == 0)
            {
                // The first result's schema, without its rows, becomes the combined schema. Merge
                // then adds rows and any columns the first result lacked.
                combinedTable = fieldResults.Clone();
            }

            combinedTable.Merge(fieldResults);
        }

        return combinedTable;
    }

    private DataTable ExecuteQuery(string sql)
    {
        sql = AdjustQueryForProvider(sql);
        using var command = CreateCommand(sql);
        command.CommandTimeout = DbInfo.CommandTimeOut;
        using var reader = Provider.ExecuteReader(command);
        var fieldTable = new DataTable();

        // Builds the schema by hand first, so an unusual provider column type becomes object
        // instead of failing. DataTable.Load is used only when that fails.
        bool success = TryCreateSafeSchema(reader, fieldTable);
        if (success)
        {
            PopulateDataTable(reader, fieldTable);
            return fieldTable;
        }

        try
        {
            fieldTable.Load(reader);
            return fieldTable;
        }
        catch (InvalidCastException)
        {
            // A cast failure while loading is reported as a schema problem. Other exceptions pass
            // through unchanged.
            throw new InvalidOperationException("Unable to create DataTable schema for vector database query results.");
        }
    }

    private bool TryCreateSafeSchema(IDataReader reader, DataTable table)
    {
        try
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                string name = reader.GetName(i);

                Type type = typeof(object); // fallback always safe

                try
                {
                    // A provider that throws or returns null for a column type leaves that column
                    // typed as object.
                    var t = reader.GetFieldType(i);
                    if (t != null)
                        type = t;
                }
                catch
                {
                    type = typeof(object);
                }

                table.Columns.Add(name, type);
            }

            return true;
        }
        catch
        {
            // Any failure while adding columns, such as a duplicate column name, returns false,
            // and the caller then tries DataTable.Load.
            return false;
        }
    }

    private void PopulateDataTable(IDataReader reader, DataTable table)
    {
        while (reader.Read())
        {
            var row = table.NewRow();

            for (int i = 0; i < reader.FieldCount; i++)
            {
                var value = reader.GetValue(i);

                // Values are copied by position, so the table's columns must follow the reader's
                // column order, as the hand-built schema does.
                row[i] = value == DBNull.Value ? DBNull.Value : value;
            }

            table.Rows.Add(row);
        }
    }
    #endregion

    #region Post-Processing/Re-Ranking
    private IDataReader ReRankResults(DataTable combinedTable)
    {
        var reRanker = new VectorDbReRanker(_searchOptions, Layout);
        DataTable reRanked = reRanker.ReRank(combinedTable);
        return reRanked.CreateDataReader();
    }
    #endregion

    private void SyncVectorColumns(DataTable combinedTable)
    {
        // Removal runs first. Removing columns afterwards would shift the ordinals that
        // AddMissingLayoutColumns has just set.
        RemoveAdditionalTsRankColumns(combinedTable);
        AddMissingLayoutColumns(combinedTable);
    }
    private void RemoveAdditionalTsRankColumns(DataTable combinedTable)
    {
        var additionalColumns = new[] { "rank_english", "rank_simple" };
        foreach (var column in additionalColumns)
        {
            if (combinedTable.Columns.Contains(column))
            {
                combinedTable.Columns.Remove(column);
            }
        }
    }
    
    private void AddMissingLayoutColumns(DataTable combinedTable)
    {
        void AddDataTableColumnAt(DbLayoutField field)
        {
            var dataColumn = new DataColumn(field.Name);
            combinedTable.Columns.Add(dataColumn);
            // Moves the new column to the field's layout index so positional reads match the
            // layout. It is a default DataColumn, typed string, holding DBNull in existing rows.
            dataColumn.SetOrdinal(field.Index);
        }

        foreach (var field in Layout.DbFields)
        {
            // Fields with a blank name are skipped, as are names the results already contain.
            if (!string.IsNullOrWhiteSpace(field.Name) && !combinedTable.Columns.Contains(field.Name))
            {
                AddDataTableColumnAt(field);
            }
        }
    }

    private DataTable AddRankingColumn(DataTable table)
    {
        EnsureRankingColumnExists(table);
        RankRowsBySearchBasedOn(table);

        return table;
    }

    private void EnsureRankingColumnExists(DataTable table)
    {
        if (!table.Columns.Contains("Ranking"))
        {
            table.Columns.Add("Ranking", typeof(int));
        }
    }

    private void RankRowsBySearchBasedOn(DataTable table)
    {
        // Rows are grouped by their SearchBasedOn value, and rows whose value is null form one
        // group of their own.
        var groupedRows = table.AsEnumerable()
            .GroupBy(row => row.Field<string>("SearchBasedOn"));

        foreach (var group in groupedRows)
        {
            var ranking = 1;
            foreach (var row in group)
            {
                // Numbering follows the merged table's row order within each group, e.g.
                // SearchBasedOn values A, A, B, A get rankings 1, 2, 1, 3.
                row["Ranking"] = ranking++;
            }
        }
    }

    private IVectorEmbeddingProvider GetEmbeddingProvider()
    {
        // Cached after the first call, so the constructor's call fixes the provider for the
        // reader's lifetime.
        if (_embeddingProvider != null)
            return _embeddingProvider;

        if (_injectedEmbeddingProvider != null)
        {
            _embeddingProvider = _injectedEmbeddingProvider;
            return _embeddingProvider;
        }

        // Fails only when there is neither explicit API connection info nor a context to look it
        // up from.
        if (_itemData.ApiConnectInfo == null && Context == null)
        {
            throw new CPException(Localizable.Messages.ProviderEmbeddingConnectionNotConfigured.Text);
        }

        var connectionInfo = _itemData.ApiConnectInfo ?? (Context != null
            ? _itemData.GetEmbeddingProviderConnectionInfo(Context)
            : null);
        _embeddingProvider = IVectorEmbeddingProviderFactory.Create(connectionInfo, _itemData.EmbeddingOptions);

        return _embeddingProvider;
    }

    internal static int GetFieldPriority(CoreDbType coreDbType)
    {
        // Lower values sort first in GetEmbeddingSearchFields: sparse, binary and dense vectors,
        // then text-search types, then every other type at 5.
        return coreDbType switch
        {
            CoreDbType.SVector => 0,
            CoreDbType.BVector => 1,
            CoreDbType.Vector => 2,
            CoreDbType.TsVector => 3,
            CoreDbType.FullText => 4,
            _ => 5
        };
    }
}
