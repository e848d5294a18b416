using Microsoft.Extensions.Caching.Distributed;
using Newtonsoft.Json;
using StackExchange.Redis;

namespace Selmerel.DataContracts;

/// <summary>
/// Cached values are JSON strings in IDistributedCache; counters bypass it and use the multiplexer
/// directly under "counter:{key}" keys.
/// </summary>
public class RedisCacheService : ICacheService
{
    /// <summary>
    /// Every cache write without a ttl of its own uses this absolute expiry: 1000 minutes is 16
    /// hours 40 minutes.
    /// </summary>
    private const int DefaultExpiryMinutes = 1000;
    private readonly IDistributedCache _distributedCache;
    private readonly IConnectionMultiplexer _redis;


    /// <summary>
    /// Returns the same injected instance the counter methods use.
    /// </summary>
    public IConnectionMultiplexer GetConnectionMultiplexer()
    {
        return _redis;
    }

    public RedisCacheService(IDistributedCache distributedCache, IConnectionMultiplexer redis)
    {
        _distributedCache = distributedCache;
        _redis = redis;
    }

    private static T? ConvertToObject<T>(string stringValue)
    {
        return JsonConvert.DeserializeObject<T>(stringValue);
    }

    private static string ConvertToString(object obj)
    {
        return JsonConvert.SerializeObject(obj);
    }

    public async Task<T?> GetAsync<T>(
        string key,
        Func<string, T>? convertToObject = null,
        CancellationToken cancellationToken = default)
        where T : class
    {
        // The five-second cap applies only when the caller passes no token; a caller's token is
        // used as is, with no timeout added.
        using var cts = CreateCancellationToken();
        try
        {
            if (cancellationToken == CancellationToken.None)
            {
                cancellationToken = cts.Token;
            }

            var stringValue = await _distributedCache.GetStringAsync(key, cancellationToken);

            // If the value is null, return default for T
            if (stringValue == null)
            {
                return default;
            }

            // A stored JSON "null" deserializes to null, which is indistinguishable from a missing
            // key.
            return convertToObject == null ? ConvertToObject<T>(stringValue) : convertToObject(stringValue);
        }
        catch (OperationCanceledException oce)
        {
            Console.WriteLine(oce);
        }
        catch (RedisConnectionException re)
        {
            Console.WriteLine(re);
        }

        return default;
    }


    public async Task<T> GetOrAddAsync<T>(
        string key,
        Func<T> addValueFactory,
        TimeSpan? ttl = default,
        CancellationToken cancellationToken = default)
    where T : class
    {
        using var cts = CreateCancellationToken();
        try
        {
            if (cancellationToken == CancellationToken.None)
            {
                cancellationToken = cts.Token;
            }

            // Read and write are separate calls, so two callers that both miss may each run the
            // factory, and the later write wins.
            var stringValue = await _distributedCache.GetStringAsync(key, cancellationToken);
            if (stringValue != null)
            {
                // A stored value that deserializes to null is returned as null despite the
                // non-null return type.
                return ConvertToObject<T>(stringValue)!;
            }

            var newValue = addValueFactory();
            var result = ConvertToString(newValue);
            var options = ttl.HasValue
                ? new DistributedCacheEntryOptions().SetAbsoluteExpiration(ttl.Value)
                : GetDefaultDistributedCacheEntryOptions();
            await _distributedCache.SetStringAsync(key, result, options, cancellationToken);
            return newValue;
        }
        catch (OperationCanceledException oce)
        {
            Console.WriteLine(oce);
            throw;
        }
        catch (RedisConnectionException re)
        {
            Console.WriteLine(re);
            throw;
        }
    }

    private static DistributedCacheEntryOptions GetDefaultDistributedCacheEntryOptions()
    {
        var options = new DistributedCacheEntryOptions();
        options.SetAbsoluteExpiration(TimeSpan.FromMinutes(DefaultExpiryMinutes));
        return options;
    }

    public async Task SetAsync<T>(
        string key,
        T value,
        Func<object, string>? convertToString = null,
        CancellationToken cancellationToken = default)
        where T : class
    {
        // A null value throws here, before the try, so it is never swallowed.
        ArgumentNullException.ThrowIfNull(value);
        using var cts = CreateCancellationToken();
        try
        {
            if (cancellationToken == CancellationToken.None)
            {
                cancellationToken = cts.Token;
            }

            var stringValue = convertToString == null ? ConvertToString(value) : convertToString(value);

            var options = GetDefaultDistributedCacheEntryOptions();
            await _distributedCache.SetStringAsync(key, stringValue, options, cancellationToken);
        }
        catch (OperationCanceledException oce)
        {
            Console.WriteLine(oce);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// The caller owns and disposes the returned source. The five seconds start counting here, not
    /// at the cache call.
    /// </summary>
    private static CancellationTokenSource CreateCancellationToken()
    {
        CancellationTokenSource? cts = null;
        try
        {
            cts = new CancellationTokenSource();
            cts.CancelAfter(TimeSpan.FromSeconds(5));
            return cts;
        }
        catch
        {
            cts?.Dispose(); // If we created the CTS but failed before returning it, dispose
            throw;
        }
    }


    public async Task RemoveAsync(
        string key, CancellationToken cancellationToken = default)
    {
        using var cts = CreateCancellationToken();
        try
        {
            if (cancellationToken == CancellationToken.None)
            {
                cancellationToken = cts.Token;
            }

            await _distributedCache.RemoveAsync(
                key, cancellationToken);
        }
        catch (OperationCanceledException oce)
        {
            Console.WriteLine(oce);
        }
        catch (RedisConnectionException re)
        {
            Console.WriteLine(re);
        }
    }

    #region atomic increment
/// <summary>
/// Atomically increments the counter at the given key.
/// Initializes to 0 if the key does not exist.
/// </summary>
/// <param name="key">Unique key for the counter.</param>
/// <param name="cancellationToken">Token to cancel the operation.</param>
/// <returns>The new counter value after incrementing.</returns>
public async Task<long> IncrementAsync(string key, CancellationToken cancellationToken = default)
{
    // INCR treats a missing key as 0, so the first call returns 1. These counter methods take no
    // timeout from CreateCancellationToken.
    try
    {
        var db = _redis.GetDatabase();
        string wrappedKey = "counter:{" + key + "}";
        return await db.StringIncrementAsync(wrappedKey);
    }
    catch (RedisConnectionException re)
    {
        Console.WriteLine(re);
        throw;
    }
}

/// <summary>
/// Atomically decrements the counter at the given key.
/// Initializes to 0 if the key does not exist.
/// </summary>
/// <param name="key">Unique key for the counter.</param>
/// <param name="cancellationToken">Token to cancel the operation.</param>
/// <returns>The new counter value after decrementing.</returns>
public async Task<long> DecrementAsync(string key, CancellationToken cancellationToken = default)
{
    // There is no floor, so a missing key yields -1 and values can go negative.
    try
    {
        var db = _redis.GetDatabase();
        string wrappedKey = "counter:{" + key + "}";
        return await db.StringDecrementAsync(wrappedKey);
    }
    catch (RedisConnectionException re)
    {
        Console.WriteLine(re);
        throw;
    }
}

/// <summary>
/// Gets the current counter value stored in Redis for a given key.
/// </summary>
/// <param name="key">Unique key for the counter.</param>
/// <param name="cancellationToken">Token to cancel the operation.</param>
/// <returns>The current counter value in Redis, or 0 if the key does not exist.</returns>
public async Task<long> GetCounterValueAsync(string key, CancellationToken cancellationToken = default)
{
    try
    {
        var db = _redis.GetDatabase();
        string wrappedKey = "counter:{" + key + "}";
        var value = await db.StringGetAsync(wrappedKey);
        // A missing key reads as 0.
        return value.IsNull ? 0 : (long)value;
    }
    catch (RedisConnectionException re)
    {
        Console.WriteLine(re);
        throw;
    }
}

/// <summary>
/// Resets the counter at the given key to 0.
/// </summary>
/// <param name="key">Unique key for the counter.</param>
/// <param name="cancellationToken">Token to cancel the operation.</param>
public async Task SetCounterToZeroAsync(string key, CancellationToken cancellationToken = default)
{
    try
    {
        var db = _redis.GetDatabase();
        string wrappedKey = "counter:{" + key + "}";
        // This overwrites rather than deletes, so the key stays present with value 0.
        await db.StringSetAsync(wrappedKey, 0);
    }
    catch (RedisConnectionException re)
    {
        Console.WriteLine(re);
        throw;
    }
}


 /// <summary>
/// Attempts to atomically increment the counter under a maximum limit using Lua scripting.
/// </summary>
/// <param name="key">The unique key for the counter. Uses a hash tag to ensure proper sharding in Redis Cluster mode.</param>
/// <param name="maxLimit">The maximum allowed value. The counter will only increment if the current value is below this limit.</param>
/// <returns>Returns true if the increment succeeded; false if the limit has been reached.</returns>
public async Task<bool> TryIncrementIfBelowLimitAsync(string key, int maxLimit)
{
    // The script runs atomically on the server, so no other command can run between GET and INCR.
    // With maxLimit 3, a counter at 2 becomes 3 and returns true; a counter at 3 stays 3 and
    // returns false.
    var db = _redis.GetDatabase();

    // Script uses hash tags to ensure all keys land in the same Redis shard
    string luaScript = @"
        local key = KEYS[1]
        local max = tonumber(ARGV[1])
        local current = tonumber(redis.call('GET', key) or '0')
        if current < max then
            return redis.call('INCR', key)
        else
            return nil
        end";

    // Prefix key with hash tag to ensure same slot
    string wrappedKey = "counter:{" + key + "}";

    // In cluster mode only the text inside the braces is hashed, so the slot depends on key alone.
    var result = await db.ScriptEvaluateAsync(luaScript,
        keys: new RedisKey[] { wrappedKey },
        values: new RedisValue[] { maxLimit });

    // The script returns nil only when the limit was already reached.
    return !result.IsNull;
}

    #endregion
}
