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
        // Texts over 8000 characters are summarized; batches over 100 texts are truncated to 4000,
        // and embeddings are generated 50 at a time.
        _embeddingProcessor = new EmbeddingProcessor<AChatMessage>(maxTextLength: 8000, maxBatchSize: 100, truncatedLength: 4000, batchSize: 50);
    }

    protected override async Task PreprocessEntities(IReadOnlyList<AChatMessage> entities)
    {
        await _embeddingProcessor.ProcessAsync(entities);
    }
}
