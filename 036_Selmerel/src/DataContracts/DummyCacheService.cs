/*
 * An ICacheService that stores nothing: every read misses and every write is dropped, and the
 * counter calls return fixed values whatever the key.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.DataContracts;

public class DummyCacheService : ICacheService
{
    public Task<T?> GetAsync<T>(string key, Func<string, T> convertToObject = null, CancellationToken cancellationToken = default) where T : class
    {
        return Task.FromResult<T?>(null);
    }

    public Task SetAsync<T>(string key, T value, Func<object, string> convertToString = null, CancellationToken cancellationToken = default) where T : class
    {
        return Task.CompletedTask;
    }

    public Task RemoveAsync(string key, CancellationToken cancellationToken = default)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns null without calling addValueFactory, so a caller using this service never gets a
    /// produced value back.
    /// </summary>
    public Task<T> GetOrAddAsync<T>(string key, Func<T> addValueFactory, TimeSpan? ttl = null, CancellationToken cancellationToken = default) where T : class
    {
        return Task.FromResult<T>(null);
    }

    /// <summary>
    /// Increment reports 1 and Decrement reports 0, as if each started from an empty counter.
    /// GetCounterValueAsync also reports 1, even after a decrement.
    /// </summary>
    public Task<long> IncrementAsync(string key, CancellationToken cancellationToken = default)
    {
        return Task.FromResult(1L);
    }

    public Task<long> DecrementAsync(string key, CancellationToken cancellationToken = default)
    {
        return Task.FromResult(0L);
    }

    public Task<long> GetCounterValueAsync(string key, CancellationToken cancellationToken = default)
    {
        return Task.FromResult(1L);
    }

    public Task SetCounterToZeroAsync(string key, CancellationToken cancellationToken = default)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Always returns true, so a limit check made through this service never refuses.
    /// </summary>
    public Task<bool> TryIncrementIfBelowLimitAsync(string key, int maxLimit)
    {
        return Task.FromResult(true);
    }

}
