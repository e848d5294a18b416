/*
 * Keeps a bounded key-value cache that discards the least recently used entry. A dictionary maps
 * each key to its node in a linked list ordered from oldest use at the head to newest at the tail.
 * TryGet and Add share one lock so the map and list change together. TryGet moves a hit to the
 * tail, and Add evicts the head when full.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Selmerel.Core
{
    public class LruCache<TKey, TValue>
    {
        /// <summary>
        /// With capacity zero or less, every Add first evicts the cached entry, if any, so at most
        /// one entry is kept.
        /// </summary>
        public int Capacity { get; set; }

        private readonly ConcurrentDictionary<TKey, LinkedListNode<LruCacheItem<TKey, TValue>>> _cacheMap = new ConcurrentDictionary<TKey, LinkedListNode<LruCacheItem<TKey, TValue>>>();
        private readonly object _locker = new object();
        /// <summary>
        /// The head is the next eviction candidate, and both hits and inserts go to the tail.
        /// </summary>
        private readonly LinkedList<LruCacheItem<TKey, TValue>> _lruList = new LinkedList<LruCacheItem<TKey, TValue>>();

        public LruCache(int capacity)
        {
            Capacity = capacity;
        }

        public bool TryGet(TKey key, out TValue value)
        {
            lock (_locker)
            {
                if (_cacheMap.TryGetValue(key, out LinkedListNode<LruCacheItem<TKey, TValue>> node))
                {
                    value = node.Value.Value;
                    _lruList.Remove(node);
                    _lruList.AddLast(node);
                    return true;
                }
                value = default(TValue);
                return false;
            }
        }

        /// <param name="value">The value of the item that was just removed from the cache</param>
        protected virtual void ItemRemoved(TValue value)
        {
        }

        public bool Add(TKey key, TValue val)
        {
            lock (_locker)
            {
                // Only one entry is evicted per call, so after Capacity drops from 3 to 1 with
                // three entries held, each Add removes one and adds one, leaving three.
                if (_cacheMap.Count >= Capacity)
                {
                    var toRemove = _lruList.First;
                    if (toRemove != null && _cacheMap.TryRemove(toRemove.Value.Key, out var removedItem))
                    {
                        _lruList.RemoveFirst();
                        ItemRemoved(removedItem.Value.Value);
                    }
                }

                var cacheItem = new LinkedListNode<LruCacheItem<TKey, TValue>>(new LruCacheItem<TKey, TValue>(key, val));
                // A key already present makes TryAdd fail, so Add returns false and the old value
                // stays.
                if (_cacheMap.TryAdd(key, cacheItem))
                {
                    _lruList.AddLast(cacheItem);
                    return true;
                }
                return false;
            }
        }
    }
}
