using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Persistence;

/// <summary>
/// Buffers the latest entity for each key, so repeated writes of one key collapse into one bulk
/// write.
/// </summary>
public abstract class UniqueKeyBulkEntityWriter<T, TKey> : BulkEntityWriter<T>  where T : class
{
    protected abstract TKey GetEntityKey(T entity);

    private ConcurrentDictionary<TKey, T> _entityBuffer = new ConcurrentDictionary<TKey, T>();

    private readonly object _bufferLock = new object();

    protected UniqueKeyBulkEntityWriter(IServerComponentHost host, DbPersister2<T> persister, 
        int capacity, int batchSize, int flushIntervalMs)
        : base(host, persister, capacity, batchSize, flushIntervalMs) { }

    protected T GetBufferedEntity(TKey key)
    {
        _entityBuffer.TryGetValue(key, out T bufferedLog);
        return bufferedLog;
    }
    
    protected void WriteToBuffer(T entity)
    {
        var key = GetEntityKey(entity);
        // Last write wins for a key.
        lock (_bufferLock)
        {
            _entityBuffer[key] = entity;
        }
    }

    /// <summary>
    /// A key's entity is written again each time it changes, so each one updates its row, or is
    /// inserted when the row does not exist yet.
    /// </summary>
    protected override Task ExecuteBulkFlushAsync(IReadOnlyList<T> entities, CancellationToken cancellationToken)
    {
        using var connection = _persister.DbInfo.CreateAndOpenConnection();
        foreach (var entity in entities)
        {
            if (_persister is DbPersisterWithParams<T> persisterWithParams)
            {
                persisterWithParams.UpdateElseInsertWithParams(entity, false, connection);
            }
            else
            {
                _persister.UpdateElseInsert(entity, connection);
            }
        }

        return Task.CompletedTask;
    }

    protected override IReadOnlyCollection<T> GetAdditionalEntities()
    {
        if (_entityBuffer.IsEmpty)
            return null;

        // The swap hands the filled buffer to the flush while new writes go into a fresh one; the
        // lock keeps a write from landing in the old dictionary after the swap.
        ConcurrentDictionary<TKey, T> snapshot;
        lock (_bufferLock)
        {
            snapshot = Interlocked.Exchange(ref _entityBuffer, new ConcurrentDictionary<TKey, T>());
        }
        return snapshot.IsEmpty ? null : snapshot.Values.ToList();
    }
}
