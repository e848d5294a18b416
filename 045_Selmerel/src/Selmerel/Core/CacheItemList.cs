/*
 * Dictionary from key to cache entry; the comparer constructor lets a cache match keys by a custom
 * rule, such as case-insensitive strings.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Selmerel.Core;

[Serializable]
public class CacheItemList<TKey, TValue> : ConcurrentDictionary<TKey, CacheItem<TKey, TValue>>
{
    public CacheItemList() : base()
    {
    }

    public CacheItemList(IEqualityComparer<TKey> comparer) : base(comparer)
    {
    }
  }
