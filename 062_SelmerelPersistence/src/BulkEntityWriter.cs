using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Persistence;

/// <summary>
/// Buffers entities in a bounded channel and writes them in batches through a DbPersister2: a
/// background loop flushes every flush interval, FlushAsync flushes on demand, and Dispose flushes
/// what is left. A batch whose bulk write fails is written one entity at a time.
/// </summary>
public abstract class BulkEntityWriter<T> : DisposableBase where T : class
{
    protected DbPersister2<T> _persister;
    protected readonly IServerComponentHost _host;

    private readonly Channel<T> _channel;
    private readonly TimeSpan _flushInterval;
    private readonly TimeSpan _shutdownTimeout;
    private readonly CancellationTokenSource _cancellationTokenSource = new();
    private readonly SemaphoreSlim _flushLock = new(1, 1);
    private readonly Task _processingTask;

    protected BulkEntityWriter(IServerComponentHost host, DbPersister2<T> persister, int capacity, int batchSize,
        int flushIntervalMs, int shutdownTimeoutMs = 10000)
    {
        _host = host;
        _persister = persister;
        BatchSize = batchSize > 0 ? batchSize : 1;
        _flushInterval = TimeSpan.FromMilliseconds(flushIntervalMs);
        _shutdownTimeout = TimeSpan.FromMilliseconds(shutdownTimeoutMs);

        // Writers wait when the buffer is full, so a burst slows the callers instead of dropping
        // entities.
        _channel = Channel.CreateBounded<T>(new BoundedChannelOptions(capacity > 0 ? capacity : 1)
        {
            FullMode = BoundedChannelFullMode.Wait,
            SingleReader = true,
            SingleWriter = false
        });

        _processingTask = Task.Run(ProcessAsync);
    }

    /// <summary>
    /// Number of entities written per bulk write.
    /// </summary>
    protected int BatchSize { get; }

    /// <summary>
    /// Later flushes write through the given persister, e.g. one for another tenant database.
    /// </summary>
    public void UpdatePersister(DbPersister2<T> persister)
    {
        _persister = persister;
    }

    public async Task WriteAsync(T entity, CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();
        ArgumentNullException.ThrowIfNull(entity);

        await _channel.Writer.WriteAsync(entity, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Writes every entity buffered so far; returns when they are written.
    /// </summary>
    public Task FlushAsync()
    {
        return FlushPendingAsync(CancellationToken.None);
    }

    /// <summary>
    /// Called with each batch before it is written, e.g. to fill computed columns.
    /// </summary>
    protected virtual Task PreprocessEntities(IReadOnlyList<T> entities)
    {
        return Task.CompletedTask;
    }

    protected virtual async Task ExecuteBulkFlushAsync(IReadOnlyList<T> entities, CancellationToken cancellationToken)
    {
        using var connection = _persister.DbInfo.CreateAndOpenConnection();
        await _persister.BulkInsertAsync(entities, connection, batchSize: BatchSize, cancellationToken: cancellationToken);
    }

    /// <summary>
    /// The one-at-a-time path used when a bulk write fails.
    /// </summary>
    protected virtual void PersistEntityIndividually(T entity, IDbConnection connection)
    {
        _persister.Save(entity, connection);
    }

    /// <summary>
    /// Called after a batch has been written.
    /// </summary>
    protected virtual void OnEntitiesFlushed(IReadOnlyList<T> entities)
    {
    }

    /// <summary>
    /// Entities a subclass holds outside the channel, taken at each flush; null when there are
    /// none.
    /// </summary>
    protected virtual IReadOnlyCollection<T> GetAdditionalEntities()
    {
        return null;
    }

    private async Task ProcessAsync()
    {
        while (!_cancellationTokenSource.IsCancellationRequested)
        {
            try
            {
                await Task.Delay(_flushInterval, _cancellationTokenSource.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                break;
            }

            try
            {
                await FlushPendingAsync(_cancellationTokenSource.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception ex)
            {
                _host?.RaiseErrorEvent(new ErrorInfo($"{GetType().Name}: error writing buffered entities: {ex.Message}", ex));
            }
        }
    }

    private async Task FlushPendingAsync(CancellationToken cancellationToken)
    {
        await _flushLock.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            var entities = new List<T>();
            while (_channel.Reader.TryRead(out var entity))
            {
                entities.Add(entity);
            }

            var additional = GetAdditionalEntities();
            if (additional != null)
            {
                entities.AddRange(additional);
            }

            for (var start = 0; start < entities.Count; start += BatchSize)
            {
                var batch = entities.Skip(start).Take(BatchSize).ToList();
                await WriteBatchAsync(batch, cancellationToken).ConfigureAwait(false);
            }
        }
        finally
        {
            _flushLock.Release();
        }
    }

    private async Task WriteBatchAsync(IReadOnlyList<T> batch, CancellationToken cancellationToken)
    {
        await PreprocessEntities(batch).ConfigureAwait(false);

        try
        {
            await ExecuteBulkFlushAsync(batch, cancellationToken).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception ex)
        {
            _host?.RaiseErrorEvent(new ErrorInfo($"{GetType().Name}: bulk write of {batch.Count} entities failed, writing them one at a time: {ex.Message}", ex));

            using var connection = _persister.DbInfo.CreateAndOpenConnection();
            foreach (var entity in batch)
            {
                try
                {
                    PersistEntityIndividually(entity, connection);
                }
                catch (Exception entityException)
                {
                    _host?.RaiseErrorEvent(new ErrorInfo($"{GetType().Name}: entity could not be written: {entityException.Message}", entityException));
                }
            }
        }

        OnEntitiesFlushed(batch);
    }

    /// <summary>
    /// Stops the timer loop and writes what is still buffered, waiting at most the shutdown timeout.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposing)
            return;

        _channel.Writer.TryComplete();
        _cancellationTokenSource.Cancel();

        try
        {
            _processingTask.Wait(_shutdownTimeout);
            FlushPendingAsync(CancellationToken.None).Wait(_shutdownTimeout);
        }
        catch (Exception ex)
        {
            _host?.RaiseErrorEvent(new ErrorInfo($"{GetType().Name}: error writing buffered entities on shutdown: {ex.Message}", ex));
        }
    }
}
