/*
 * Keeps AI prompt results in a process-wide ConcurrentDictionary behind a lock-guarded singleton,
 * and each read hit or write stamps the key's time in the inherited _lastAccessTimes. A timer
 * started in the constructor runs every ten minutes. It drops keys idle longer than ten minutes
 * from _resultCache and from the inherited _promptCache.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataTransfer.AIFeatures;

public class AiPromptInMemoryCache : AiPromptCache
{
    private static AiPromptInMemoryCache _instance;
    private static readonly object _lock = new();
    protected ConcurrentDictionary<string, ResultCacheItem> _resultCache = new();
    /// <summary>
    /// Ten minutes (0 h, 10 min, 0 s), both the timer period and the idle limit. An entry last
    /// touched at minute 3 survives the check at minute 10 and goes at minute 20, so an entry can
    /// live close to twenty minutes.
    /// </summary>
    private readonly TimeSpan _cacheExpiration = new(0, 10, 0);
    
    private AiPromptInMemoryCache() : base (null!)
    {
        throw new InvalidOperationException(Messages.SingletonConstructorError.Text);
    }

    private AiPromptInMemoryCache(ICreatesConnection server) : base(server)
    {
        // Initialize timer for cache expiration check every 10 minutes
        CacheExpirationTimer = new Timer(CheckCacheExpiration, null, _cacheExpiration, _cacheExpiration);
    }

    public override bool TryGetResult(string key, out ResultCacheItem resultCacheItem)
    {
        // Hits and sets refresh the access time; the expiration check walks _lastAccessTimes.
        if (_resultCache.TryGetValue(key, out resultCacheItem))
        {
            _lastAccessTimes[key] = DateTime.UtcNow;
            return true;
        }

        resultCacheItem = null;
        return false;
    }

    public override void SetResult(string key, ResultCacheItem result)
    {
        // Overwrites any result already stored under the key.
        _resultCache[key] = result;
        _lastAccessTimes[key] = DateTime.UtcNow;
    }

    // Timer callback to clear cache items not used for more than 10 minutes
    private void CheckCacheExpiration(object state)
    {
        var now = DateTime.UtcNow;

        foreach (var pair in _lastAccessTimes)
        {
            if (now - pair.Value > _cacheExpiration)
            {
                _promptCache.TryRemove(pair.Key, out _);
                _lastAccessTimes.TryRemove(pair.Key, out _);
                _resultCache.TryRemove(pair.Key, out _);
            }
        }
    }
    
    public static AiPromptInMemoryCache GetInstance(ICreatesConnection server)
    {
        lock (_lock)
        {
            // The first call's server is kept; later arguments are ignored.
            return _instance ??= new AiPromptInMemoryCache(server);
        }
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        if (disposing)
        {
            CacheExpirationTimer.Dispose();
        }
    }
}
