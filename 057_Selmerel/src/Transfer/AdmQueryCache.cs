using System;
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

/// <summary>
/// In-process MRU cache for compiled ADM SELECT queries. AQL text is the
/// cache key; values carry the built <see cref="AdmRuntimeContext"/>, the
/// SQL text (when the query is SQL-eligible), and the <c>.df</c> path
/// (otherwise).
/// </summary>
public class AdmQueryCache : MruCache<string, AdmCachedQuery>
{
    public AdmQueryCache(IServerComponentHost host, DataModelInfo modelInfo, int capacity)
        : base(capacity)
    {
        Host = host;
        ModelInfo = modelInfo;
    }

    private IServerComponentHost Host { get; }
    private DataModelInfo ModelInfo { get; }

    public IRecordReader CreateReader(string aqlText)
    {
        var query = LangProcessor.BuildAndTypeCheckQuery(aqlText, ModelInfo);
        return CreateReader(query, aqlText);
    }

    public IRecordReader CreateReader(AqlQuery query, string aqlText = null)
    {
        // The cache key is the canonical generated text when the caller passes none, so equivalent
        // queries that differ in spelling share one entry.
        aqlText ??= new AqlCodeGenerator(ModelInfo).Generate(query);
        if (TryGet(aqlText, out var cachedQuery))
        {
            return CreateReader(cachedQuery);
        }

        // BuildCacheItem already adds the item under its own generated text, so when the caller's
        // aqlText differs the same item is stored under two keys.
        cachedQuery = BuildCacheItem(query);
        Add(aqlText, cachedQuery);
        return CreateReader(cachedQuery);
    }

    /// <summary>
    /// Builds a <see cref="MetaObject"/> reflecting the SELECT projection of
    /// <paramref name="aqlText"/>.
    /// </summary>
    public MetaObject CreateMetaObject(string aqlText)
    {
        var query = LangProcessor.BuildAndTypeCheckQuery(aqlText, ModelInfo);
        // The query is compiled again but not cached, so each call pays the full build cost.
        var context = new AdmRuntimeContext(ModelInfo, query);
        return context.AqlNodeInfo.BuildMeta();
    }

    private AdmCachedQuery BuildCacheItem(AqlQuery query)
    {
        var context = new AdmRuntimeContext(ModelInfo, query);
        var aqlText = new AqlCodeGenerator(ModelInfo).Generate(query);

        var cached = new AdmCachedQuery
        {
            Context = context,
            Query = query,
            AqlQueryText = aqlText,
        };

        // Exactly one of SqlQueryText or DataflowPath is set, and CreateReader picks the reader
        // from whichever is present.
        if (context.IsSqlEligible)
        {
            cached.SqlQueryText = context.BuildSql();
        }
        else
        {
            // Not SQL-eligible - build a Dataflow now and write it to a
            // temp .df file.
            var flowBuilder = new AdmSqlDataflowBuilder(context);
            var dataflow = flowBuilder.Build();
            cached.DataflowPath = SaveDataflowToTemp(dataflow);
        }

        Add(aqlText, cached);
        return cached;
    }

    /// <summary>
    /// Errors are logged instead of thrown, so a file that cannot be deleted never breaks eviction;
    /// the dataflow file lives exactly as long as its cache entry.
    /// </summary>
    protected override void ItemRemoved(AdmCachedQuery value)
    {
        try
        {
            base.ItemRemoved(value);
            if (!string.IsNullOrWhiteSpace(value.DataflowPath))
            {
                // Null IFileContext => local-path semantics (server-side).
                FilePath.DeleteFile(value.DataflowPath);
            }
        }
        catch (Exception ex)
        {
            Host.EventLogWriter.Write(ex);
        }
    }

    private string SaveDataflowToTemp(DataflowDocument dataflow)
    {
        // Null IFileContext => temp dir on the server filesystem.
        var tempPath = TempFileManager.GetTempFileName("AqlFlow", ".df");
        dataflow.Save(tempPath);
        return tempPath;
    }

    /// <summary>
    /// A null or blank SQL text sends the query to the dataflow reader, so an eligible query whose
    /// BuildSql returns nothing falls through to a null path.
    /// </summary>
    private IRecordReader CreateReader(AdmCachedQuery cached)
    {
        if (!string.IsNullOrWhiteSpace(cached.SqlQueryText))
        {
            return new AdmDataReaderSql(cached.Context, cached.SqlQueryText);
        }

        return new AdmReaderDataflow(cached.Context, cached.DataflowPath);
    }
}

public class AdmCachedQuery
{
    public AqlQuery Query { get; set; }
    public string SqlQueryText { get; set; }
    public string DataflowPath { get; set; }
    public AdmRuntimeContext Context { get; set; }

    /// <summary>
    /// Canonical AQL text emitted by <see cref="AqlCodeGenerator"/> for the
    /// original <see cref="Query"/>.
    /// </summary>
    public string AqlQueryText { get; set; }
}
