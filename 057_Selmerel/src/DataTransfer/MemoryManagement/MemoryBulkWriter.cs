/*
 * Bulk writer for MemoryEntry rows over MemoryPersister. The constructor arguments pass straight
 * to BulkEntityWriter, and the only added behavior is preprocessing entities with an embedding
 * processor.
 */
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Persistence;
using Selmerel.Transfer.Memory;

namespace Selmerel.DataTransfer.MemoryManagement;

public class MemoryBulkWriter(IServerComponentHost host, MemoryPersister persister, int capacity, int batchSize, int flushIntervalMs)
        : BulkEntityWriter<MemoryEntry>(host, persister, capacity, batchSize, flushIntervalMs)
{
    private readonly EmbeddingProcessor<MemoryEntry> _embeddingProcessor =
        new EmbeddingProcessor<MemoryEntry>();

    /// <summary>
    /// Completes only when the embedding processor has finished with all the given entities.
    /// </summary>
    protected override async Task PreprocessEntities(IReadOnlyList<MemoryEntry> entities)
    {
        await _embeddingProcessor.ProcessAsync(entities);
    }
}
