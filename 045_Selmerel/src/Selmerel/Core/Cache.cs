/*
 * Keeps loaded values in a concurrent dictionary and in a most-recently-used linked list, and caps
 * them by count and by age. A read through the indexer either asks the subclass's ReloadIfStale to
 * refresh a cached entry or calls Load for a missing one. Both paths end in UpdateCache.
 * UpdateCache moves the entry to the front of the list and then trims from the back, so the back
 * always holds the entry touched longest ago.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selmerel.Localization;

namespace Selmerel.Core;

/// <summary>
/// Provides a base implementation of caching.
/// </summary>
/// <typeparam name="TKey">Cache item key</typeparam>
/// <typeparam name="TValue">Cache item value</typeparam>
/// <remarks>
/// Instance initialization is not thread safe, but key value operations are.
/// </remarks>
public abstract class Cache<TKey, TValue>
{

    /// <summary>
    /// Counted against the usage list; ManageCacheSize removes back entries while the count is
    /// above it.
    /// </summary>
    public int MaximumCapacity { get; protected init; } = 100;

    protected TimeSpan MaximumCacheTime { get; init; } = new TimeSpan(0, 10, 0);

    protected CacheItemList<TKey, TValue> CachedObjects { get; } = new CacheItemList<TKey, TValue>();

    private readonly CacheLastUsedList<TKey, TValue> _LastUsageList = new CacheLastUsedList<TKey, TValue>();

    protected Cache (IEqualityComparer<TKey> comparer = null)
    {
        CachedObjects = comparer == null ? new CacheItemList<TKey, TValue>() : new CacheItemList<TKey, TValue>(comparer);
    }

    /// <summary>
    /// A hit goes through NotifyReloadIfStale, which throws when no value comes back. A miss calls
    /// Load and caches only a non-null result, stamping its file time with the current time. For a
    /// value-type TValue the null check always passes, so even a default value is cached.
    /// </summary>
    public TValue this[TKey key, IArchive archive = null, IFileContext context = null]
    {
        get
        {
            TValue val;
            if (CachedObjects.TryGetValue(key, out var ci))
            {
                val = NotifyReloadIfStale(key, ci, archive, context);
            }
            else
            {
                val = Load(key, archive, context);
                if (val != null)
                {
                    UpdateCache(key, val, DateTime.Now);
                }
                else
                {
                    return default (TValue);
                }
            }

            return val;
        }
    }

    protected virtual TValue Load(TKey key, IArchive archive, IFileContext context)
    {
        return default (TValue);
    }

    private TValue NotifyReloadIfStale(TKey key, CacheItem<TKey, TValue> item, IArchive archive, IFileContext context)
    {
        // Passes the recorded file time in so ReloadIfStale can compare it and, if it reloads,
        // write back a new Value and FileLastModified, which are stored below.
        var args = new CacheEventArgs<TKey, TValue>(key, item.Value)
        {
            FileLastModified = item.FileModifiedOn,
        };

        ReloadIfStale(args, archive, context);
        if (args.Value == null)
        {
            throw new CacheManagerException(string.Format(Localizable.Messages.CannotLoadObjectP0FromCache.Text, key));
        }

        var val = args.Value;
        UpdateCache(key, val, args.FileLastModified);
        return args.Value;
    }

    protected Cache()
    {
    }

    protected Cache(int capacity, TimeSpan cacheTime)
    {
        MaximumCapacity = capacity;
        MaximumCacheTime = cacheTime;
    }

    protected abstract void ReloadIfStale(CacheEventArgs<TKey, TValue> args, IArchive archive, IFileContext context);

    protected void UpdateCache(TKey key, TValue val, DateTime fileModifiedOn)
    {
        lock (this)
        {
            CacheItem<TKey, TValue> ci = null;
            if (CachedObjects.TryGetValue(key, out var value))
            {
                ci = value;
            }
            if (ci == null)
            {
                ci = new CacheItem<TKey, TValue>(key, val);
                CachedObjects[key] = ci;
                ci.ListItem = _LastUsageList.AddFirst(ci);
            }
            else
            {
                // The same node goes back at the front, so ci.ListItem stays valid without being
                // reassigned.
                var tempSwap = ci.ListItem;
                _LastUsageList.Remove(ci.ListItem);
                _LastUsageList.AddFirst(tempSwap);
            }

            ci.Value = val;
            ci.LastGet = DateTime.Now;
            ci.FileModifiedOn = fileModifiedOn;
            ci.NumberOfGets += 1;
            ManageCacheSize();
        }
    }

    private void ManageCacheSize()
    {
        if (_LastUsageList.Count == 0)
        {
            return;
        }
        var candidateItem = _LastUsageList.Last?.Value;
        // Stops at the first back entry that is both young enough and within capacity. Example:
        // with capacity 100 and 101 entries, one pass removes the back entry; if the next back
        // entry was read less than ten minutes ago, trimming ends.
        while (candidateItem != null && (DateTime.Now - candidateItem.LastGet >= MaximumCacheTime || (_LastUsageList.Count > MaximumCapacity)))
        {
            CachedObjects.TryRemove(candidateItem.Key, out _);
            _LastUsageList.Remove(candidateItem.ListItem);
            candidateItem = _LastUsageList.Last?.Value;
        }
    }
}
