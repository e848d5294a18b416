/*
 * Keeps up to Capacity entries in a dictionary of linked-list nodes, with the list running from
 * least to most recently used. TryGet moves a hit to the tail, Add evicts from the head when full,
 * and RemoveStale and RemoveTopItems trim from the head until they reach an entry that should
 * stay. Every list change happens under _Locker, and ItemRemoved is called for each value evicted.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core
{
    /// <summary>
    /// Caches items, dropping the least recently used ones once capacity is reached and,
    /// optionally, those unused for longer than the retention time.
    /// </summary>
    public class MruCache<TKey, TValue>
    {

        //Multiple decoders can call TryGet (which updates the LastUsed time for the key).
        //So, a lock is required here.
        private readonly object _Locker = new object();
        private readonly ConcurrentDictionary<TKey, LinkedListNode<LruCacheItem<TKey, TValue>>> _CacheMap = new ConcurrentDictionary<TKey, LinkedListNode<LruCacheItem<TKey, TValue>>>();
        private readonly LinkedList<LruCacheItem<TKey, TValue>> _LruList = new LinkedList<LruCacheItem<TKey, TValue>>();
        /// <summary>
        /// Zero, the value left by the one-argument constructor, turns age-based removal off.
        /// </summary>
        private readonly TimeSpan RetentionTime = TimeSpan.Zero;

        public MruCache(int capacity)
        {
            Capacity = capacity;
        }

        public MruCache(int capacity, TimeSpan retentionTime)
        {
	        Capacity = capacity;
	        RetentionTime = retentionTime;
        }

        private int Capacity { get; }

        public bool TryGet(TKey key, out TValue value)
        {
            lock (_Locker)
            {
                LinkedListNode<LruCacheItem<TKey, TValue>> node;
                if (_CacheMap.TryGetValue(key, out node))
                {
                    value = node.Value.Value;

                    _LruList.Remove(node);
                    _LruList.AddLast(node);
                    node.Value.LastUsed = DateTime.Now;
                    return true;
                }

                value = default(TValue);
                return false;
            }
        }

        /// <summary>
        /// Provides derived class opportunity to override to attempt to dispose of a cached item, 
        /// if applicable, when it is removed.
        /// </summary>
        protected virtual void ItemRemoved(TValue value)
        {
        }

        public void Add(TKey key, TValue val)
        {
            RemoveStale();
            lock (_Locker)
            {
                // A key already present fails TryAdd below and keeps its existing value, after
                // this eviction has run.
                if (_CacheMap.Count >= Capacity)
                {
                    var toRemove = _LruList.First;
                    RemoveItem(toRemove);
                }

                var node = new LinkedListNode<LruCacheItem<TKey, TValue>>(new LruCacheItem<TKey, TValue>(key,val));
                if (!_CacheMap.TryAdd(key, node)) return;

                this._LruList.AddLast(node);
            }
        }

        public void RemoveStale()
        {
			if (RetentionTime == TimeSpan.Zero) return;

            lock (_Locker)
            {
				while (null != _LruList.First)
				{
					// The head holds the oldest use, so the first fresh entry ends the scan: with
					// a 10-minute retention, a head last used 12 minutes ago is removed and one
					// used 3 minutes ago stops the loop.
					if (DateTime.Now - _LruList.First.Value.LastUsed < RetentionTime) return;
				    RemoveItem(_LruList.First);
				}
            }
        }

        public void RemoveTopItems(Func<TValue, bool> shouldRemove)
        {
			lock (_Locker)
			{
				while (null != _LruList.First)
				{
					// Stops at the first value the predicate rejects, even if later entries would
					// match.
					if (!shouldRemove(_LruList.First.Value.Value)) return;
					RemoveItem(_LruList.First);
				}
			}
        }

      
        private void RemoveItem(LinkedListNode<LruCacheItem<TKey, TValue>> toRemove)
        {
            // Callers already hold _Locker; Monitor locks are reentrant, so this does not block.
            // Every caller passes the list head, which RemoveFirst below relies on.
            lock (_Locker)
            {
                if (!_CacheMap.TryRemove(toRemove.Value.Key, out toRemove)) return;

                this._LruList.RemoveFirst();
                ItemRemoved(toRemove.Value.Value);
            }
        }
    }


    class LruCacheItem<TKey, TValue>
    {
        public readonly TKey Key;
        public readonly TValue Value;
        public DateTime LastUsed = DateTime.Now;

        public LruCacheItem(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }
    }
}
