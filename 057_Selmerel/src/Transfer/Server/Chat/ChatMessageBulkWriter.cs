using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer.Memory;

namespace Selmerel.Transfer.Server.Chat;

/// <summary>
/// Queues chat messages and fills their embeddings before each batch is persisted.
/// </summary>
public class ChatMessageBulkWriter : BulkEntityWriter<AChatMessage>
{
    private readonly EmbeddingProcessor<AChatMessage> _embeddingProcessor;

    public ChatMessageBulkWriter(IServerComponentHost host, ChatMessagePersister persister, int capacity, int batchSize, int flushIntervalMs) 
        : base(host, persister, capacity, batchSize, flushIntervalMs)
    {
        // Per-batch token cap 4000 is below the per-text cap 8000, so one long text can exceed a
        // whole batch budget.
        _embeddingProcessor = new EmbeddingProcessor<AChatMessage>(maxTokensPerText: 8000, maxBatchSize: 100, maxTokensPerBatch: 4000, maxConcurrency: 50);
    }

    protected override async Task PreprocessEntities(IReadOnlyList<AChatMessage> entities)
    {
        await _embeddingProcessor.ProcessAsync(entities);
    }
}
