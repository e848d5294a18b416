/*
 * Extends DbPersister2 so that, when BuildEmbeddings is true, the single and batch preprocess
 * hooks pass entities to an EmbeddingProcessor; when it is false, both hooks return at once. The
 * base is always constructed with true as its second argument.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer.Memory;

public class DbPersister2WithEmbeddings<T>
    : DbPersister2<T>
    where T : class
{
    private readonly EmbeddingProcessor<T> _embeddingProcessor;
    private IServerComponentHost Host;

    public DbPersister2WithEmbeddings(IServerComponentHost host, bool buildEmbeddings = false)
        : base(host.DbInfo, true)
    {
        Host = host;
        _embeddingProcessor = new EmbeddingProcessor<T>(8000, 100, 4000, 50);
        BuildEmbeddings = buildEmbeddings;
    }

    public bool BuildEmbeddings { get; set; }

    protected override void PreprocessEntity(T entity, IDbConnection connection, IDbTransaction transaction)
    {
        if (!BuildEmbeddings) return;

        // The async call is blocked on with GetAwaiter().GetResult(), so the hook returns only
        // after processing finishes, and any exception surfaces unwrapped rather than as an
        // AggregateException.
        _embeddingProcessor
            .ProcessAsync([entity])
            .GetAwaiter()
            .GetResult();
    }

    protected override void PreprocessEntities(IReadOnlyList<T> entities, IDbConnection connection, IDbTransaction transaction)
    {
        if (!BuildEmbeddings) return;

        _embeddingProcessor
            .ProcessAsync(entities)
            .GetAwaiter()
            .GetResult();
    }
}
