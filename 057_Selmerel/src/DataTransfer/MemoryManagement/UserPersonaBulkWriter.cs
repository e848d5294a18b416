/*
 * Bulk writer for UserPersona rows over UserPersonaPersister. It adds nothing to BulkEntityWriter
 * beyond fixing the entity and persister types.
 */
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Persistence;

namespace Selmerel.DataTransfer.MemoryManagement;

public class UserPersonaBulkWriter(IServerComponentHost host, UserPersonaPersister persister, int capacity, int batchSize, int flushIntervalMs)
        : BulkEntityWriter<UserPersona>(host, persister, capacity, batchSize, flushIntervalMs);
