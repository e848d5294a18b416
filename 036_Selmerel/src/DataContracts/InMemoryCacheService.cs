/*
 * Implements ICacheService over an IMemoryCache, storing objects as they are; the converter
 * arguments are never used. Plain sets and counter updates get a fixed 15-minute expiry counted
 * from each write, and only GetOrAddAsync takes its own TTL. Counter changes run inside a lock on
 * one static object, so each read-then-write step is atomic within the process. Plain reads and
 * sets don't lock. Every method finishes before returning an already-completed task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;

namespace Selmerel.DataContracts;

public class InMemoryCacheService : ICacheService
{
    private readonly IMemoryCache _memoryCache;
    private const int DefaultExpiryMinutes = 15;
    /// <summary>
    /// Static, so one lock serialises counter changes across all instances, even over different
    /// IMemoryCache objects.
    /// </summary>
    private static readonly object CacheLock = new();

    public InMemoryCacheService(IMemoryCache memoryCache)
    {
        _memoryCache = memoryCache;
    }

    public Task<T?> GetAsync<T>(string key, Func<string, T>? convertToObject = null, CancellationToken cancellationToken = default)
        where T : class
    {
        // If the stored value isn't a T, "as" gives null. For example, a long counter read through
        // GetAsync looks like a miss.
        if (_memoryCache.TryGetValue(key, out var existingValue))
            return Task.FromResult(existingValue as T);

        return Task.FromResult<T?>(null);
    }

    public Task SetAsync<T>(string key, T value, Func<object, string>? convertToString = null, CancellationToken cancellationToken = default)
        where T : class
    {
        ArgumentNullException.ThrowIfNull(value);

        _memoryCache.Set(key, value, TimeSpan.FromMinutes(DefaultExpiryMinutes));
        return Task.CompletedTask;
    }

    public Task RemoveAsync(string key, CancellationToken cancellationToken = default)
    {
        _memoryCache.Remove(key);
        return Task.CompletedTask;
    }

    public Task<T> GetOrAddAsync<T>(string key, Func<T> addValueFactory, TimeSpan? ttl = null, CancellationToken cancellationToken = default)
        where T : class
    {
        // The generic TryGetValue also treats a stored value of another type as a miss. The
        // factory's result then overwrites it, with the ttl given or the 15-minute default.
        if (!_memoryCache.TryGetValue(key, out T cachedValue))
        {
            cachedValue = addValueFactory();
            _memoryCache.Set(key, cachedValue, ttl ?? TimeSpan.FromMinutes(DefaultExpiryMinutes));
        }

        return Task.FromResult(cachedValue);
    }

    /// <summary>
    /// A missing key starts from 0, so the first increment returns 1. Each update also restarts the
    /// 15-minute expiry, so a counter left idle drops out and later starts again from 0.
    /// </summary>
    public Task<long> IncrementAsync(string key, CancellationToken cancellationToken = default)
    {
        lock (CacheLock)
        {
            if (!_memoryCache.TryGetValue(key, out long currentValue))
            {
                currentValue = 0L;
            }
            currentValue++;

            _memoryCache.Set(key, currentValue, TimeSpan.FromMinutes(DefaultExpiryMinutes));
            return Task.FromResult(currentValue);
        }
    }

    /// <summary>
    /// A missing key goes to -1; there is no floor at zero.
    /// </summary>
    public Task<long> DecrementAsync(string key, CancellationToken cancellationToken = default)
    {
        lock (CacheLock)
        {
            if (!_memoryCache.TryGetValue(key, out long currentValue))
            {
                currentValue = 0L;
            }

            currentValue--;

            _memoryCache.Set(key, currentValue, TimeSpan.FromMinutes(DefaultExpiryMinutes));
            return Task.FromResult(currentValue);
        }
    }

    /// <summary>
    /// Unlocked read. A missing key or a value that isn't a long reports 0.
    /// </summary>
    public Task<long> GetCounterValueAsync(string key, CancellationToken cancellationToken = default)
    {
        if (_memoryCache.TryGetValue(key, out long currentValue))
        {
            return Task.FromResult(currentValue);
        }

        return Task.FromResult(0L);
    }

    public Task SetCounterToZeroAsync(string key, CancellationToken cancellationToken = default)
    {
        lock (CacheLock)
        {
            // Stores 0L, not an int, so the long lookups in the other counter methods find it.
            _memoryCache.Set(key, 0L, TimeSpan.FromMinutes(DefaultExpiryMinutes));
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Example with maxLimit 2: values 0 and 1 are raised to 1 and 2 and return true. At 2 it
    /// returns false and leaves both the value and its expiry untouched.
    /// </summary>
    public Task<bool> TryIncrementIfBelowLimitAsync(string key, int maxLimit)
    {
        lock (CacheLock)
        {
            if (!_memoryCache.TryGetValue(key, out long currentValue))
            {
                currentValue = 0L;
            }

            if (currentValue < maxLimit)
            {
                currentValue++;
                _memoryCache.Set(key, currentValue, TimeSpan.FromMinutes(DefaultExpiryMinutes));
                return Task.FromResult(true);
            }

            return Task.FromResult(false);
        }
    }

}
