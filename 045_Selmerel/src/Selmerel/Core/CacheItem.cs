/*
 * Holds one cached value with its key, load time, last read time, file time and read count.
 */
using System;

namespace Selmerel.Core;

[Serializable]
public class CacheItem<TKey, TValue>
{
    public CacheItem(TKey pk, TValue val)
    {
        Key = pk;
        Value = val;
        LoadedOn = LastGet = DateTime.Now;
        NumberOfGets = 1;
    }

    public TKey Key { get; }
    public TValue Value { get; set; }

    public DateTime LoadedOn { get; }
    public DateTime LastGet { get; set; }
    public DateTime FileModifiedOn { get; set; }
    public int NumberOfGets { get; set; }
    /// <summary>
    /// Its node in the cache's usage list, kept so the entry can be moved or removed without a
    /// search.
    /// </summary>
    public System.Collections.Generic.LinkedListNode<CacheItem<TKey, TValue>> ListItem;
}
