/*
 * Batches LlmInteraction records through the shared bulk entity writer, overriding its
 * preprocessing step so that each group of entities passes through an embedding processor.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.Server.Interaction;
using Selmerel.Transfer.Memory;
using Selmerel.Persistence;
using System.Collections.Generic;

namespace Selmerel.Transfer.Server.Repository;

public class LlmInteractionBulkWriter(
    IServerComponentHost host,
    LlmInteractionPersister persister,
    int capacity,
    int batchSize,
    int flushIntervalMs) : BulkEntityWriter<LlmInteraction>(host, persister, capacity, batchSize, flushIntervalMs, 5000)
{
    private readonly EmbeddingProcessor<LlmInteraction> _embeddingProcessor = new(8000, 100, 4000, 50, null);

    protected override async Task PreprocessEntities(IReadOnlyList<LlmInteraction> entities) =>
        await _embeddingProcessor.ProcessAsync(entities);
}
