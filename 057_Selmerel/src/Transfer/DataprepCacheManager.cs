using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Persistence;

namespace Selmerel.Transfer;

/// <summary>
/// Main cache manager that manages multiple AtlScriptCache instances.
/// Uses a multi-tenant approach with cache IDs to isolate different caching sessions.
/// </summary>
public class DataprepCacheManager
{
    /// <summary>
    /// One lock object serves both lazy creation and Reset, so a reset cannot interleave with
    /// creating the instance.
    /// </summary>
    private static readonly object _lock = new object();
    private static DataprepCacheManager? _instance;
    private readonly AtlCacheOptions _options;
    private readonly Dictionary<Guid, AtlScriptCache> _caches = new();
    
    private DataprepCacheManager(AtlCacheOptions? options = null)
    {
        _options = options ?? new AtlCacheOptions();
    }
    
    /// <summary>
    /// Gets the singleton instance of the cache manager
    /// </summary>
    public static DataprepCacheManager Instance
    {
        get
        {
            // The first unlocked check skips the lock once the instance exists; the second check
            // inside the lock stops two threads that both saw null from each building an instance.
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        // The singleton is always built with default options, so the private
                        // constructor's options parameter is never supplied from here.
                        _instance = new DataprepCacheManager();
                    }
                }
            }
            return _instance;
        }
    }
    
    /// <summary>
    /// Resets the singleton instance, clearing all caches. Used primarily for testing.
    /// </summary>
    public static void Reset()
    {
        lock (_lock)
        {
            if (_instance != null)
            {
                // Caches are disposed before the reference is dropped, so the next Instance call
                // starts with an empty dictionary rather than leaving old caches undisposed.
                _instance.ClearAll();
                _instance = null;
            }
        }
    }
    
    /// <summary>
    /// Gets or creates a cache instance for the specified cache ID
    /// </summary>
    private AtlScriptCache GetOrCreateCache(Guid cacheId)
    {
        // Expired sessions are swept on every lookup, so a lookup for a session idle longer than
        // CacheInstanceExpiration disposes the old cache and returns a fresh one for the same ID.
        lock (_caches)
        {
            CleanupExpiredCacheInstances();
            
            if (!_caches.TryGetValue(cacheId, out var cache))
            {
                cache = new AtlScriptCache(cacheId, _options);
                _caches[cacheId] = cache;
            }
            
            return cache;
        }
    }
    
    /// <summary>
    /// Removes cache instances that haven't been used recently enough
    /// </summary>
    private void CleanupExpiredCacheInstances()
    {
        // With the default 24 hours, a cache whose LastUsed is 25 hours before now falls before
        // the cutoff and is removed.
        var cutoffTime = DateTime.UtcNow.Subtract(_options.CacheInstanceExpiration);
        var expiredCaches = new List<Guid>();
        
        lock (_caches)
        {
            foreach (var kvp in _caches)
            {
                if (kvp.Value.LastUsed < cutoffTime)
                {
                    expiredCaches.Add(kvp.Key);
                }
            }
            
            // Keys are gathered first and removed in a second loop because removing from a Dictionary
            // while enumerating it throws.
            foreach (var cacheId in expiredCaches)
            {
                if (_caches.TryGetValue(cacheId, out var cache))
                {
                    cache.Dispose();
                    _caches.Remove(cacheId);
                }
            }
        }
    }
    
    /// <summary>
    /// Processes an ATL script expression, using caching logic if a cache ID is given.
    /// If a cache ID is given: the script is processed by the cache for that ID.
    /// If no cache ID is given: returns the ATL script expression unchanged.
    /// </summary>
    /// <param name="cacheId">The cache identifier (null means no caching)</param>
    /// <param name="script">The ATL script expression to process</param>
    /// <returns>Processed ATL script expression</returns>
    public AtlScript ProcessScript(Guid? cacheId, AtlScript script)
    {
        // A null ID means caching is off, so the script passes through untouched and no cache
        // instance is created.
        if (!cacheId.HasValue)
        {
            return script;
        }
        
        var cache = GetOrCreateCache(cacheId.Value);
        return cache.ProcessScript(script);
    }
    
    /// <summary>
    /// Creates a cache from an ATL script rule and data. If no cache ID is given, no cache.
    /// </summary>
    public AtlCacheMetadata? CreateCache(Guid? cacheId, AtlScript script, AObject data)
    {
        if (!cacheId.HasValue)
        {
            return null;
        }
        
        var cache = GetOrCreateCache(cacheId.Value);
        return cache.CreateCache(script, data);
    }

    /// <summary>
    /// Removes a cache instance and all associated rules and data
    /// </summary>
    /// <param name="cacheId">The cache identifier to remove</param>
    public void RemoveCache(Guid cacheId)
    {
        // An unknown ID is ignored, so removing the same ID twice is harmless.
        lock (_caches)
        {
            if (_caches.TryGetValue(cacheId, out var cache))
            {
                cache.Dispose();
                _caches.Remove(cacheId);
            }
        }
    }

    /// <summary>
    /// Removes all cache instances
    /// </summary>
    public void ClearAll()
    {
        // Every cache is disposed before the dictionary is cleared so none is dropped while still
        // holding resources.
        lock (_caches)
        {
            foreach (var cache in _caches.Values)
            {
                cache.Dispose();
            }
            _caches.Clear();
        }
    }

    /// <summary>
    /// Cleans up expired caches
    /// </summary>
    public void CleanupExpired()
    {
        CleanupExpiredCacheInstances();
    }
    
    /// <summary>
    /// Gets the count of active cache instances
    /// </summary>
    public int ActiveCacheCount => _caches.Count;
    
    /// <summary>
    /// Gets information about all active caches
    /// </summary>
    public Dictionary<Guid, DateTime> GetActiveCacheInfo()
    {
        // This returns a snapshot copy; later changes to the caches do not show up in the returned
        // dictionary.
        lock (_caches)
        {
            return _caches.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.LastUsed);
        }
    }

    /// <summary>
    /// Disposes the cache manager and all cache instances
    /// </summary>
    public void Dispose()
    {
        // This resets the shared singleton, not just this object, so any later Instance call
        // builds a new manager.
        Reset();
    }
}

/// <summary>
/// Configuration options for the ATL cache system
/// </summary>
public class AtlCacheOptions
{
    /// <summary>
    /// Maximum number of cached data entries per cache instance
    /// </summary>
    public int MaxCacheSize { get; set; } = 50000;
    
    /// <summary>
    /// Cache expiration time for data entries
    /// </summary>
    public TimeSpan CacheExpiration { get; set; } = TimeSpan.FromHours(2);
    
    /// <summary>
    /// Maximum number of cache instances allowed
    /// </summary>
    public int MaxCachesPerSession { get; set; } = 100;
    
    /// <summary>
    /// Time after which unused cache instances are cleaned up
    /// </summary>
    public TimeSpan CacheInstanceExpiration { get; set; } = TimeSpan.FromHours(24);
}

/// <summary>
/// Shared storage for ATL cache metadata across app-servers
/// </summary>
[Serializable]
[PersistableTable(TableName = "AtlCacheMetadata")]
public class AtlCacheMetadata
{
    /// <summary>
    /// The script hash is the primary key, so each distinct hash has at most one metadata row.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public string ScriptHash { get; set; } = string.Empty;
    
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string TableName { get; set; } = string.Empty;
    
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public AtlCacheStatus CacheStatus { get; set; }
    
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public DateTime ExpiresAt { get; set; }
}
