/*
 * Pools values by key so each value is lent to one caller at a time: TryBorrow takes the entry out
 * of the dictionary, Return puts a fresh entry back, and PurgeStale drops entries idle longer than
 * the retention period. Borrowed values sit outside the dictionary, so purging never reaches them.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Selmerel.Core
{
	public class LendingMruCache<TKey, TValue>
	{
		private readonly ConcurrentDictionary<TKey, LendingCacheItem<TKey, TValue>> 
			CacheItems = new ConcurrentDictionary<TKey, LendingCacheItem<TKey, TValue>>();

		private DateTime LastPurged = DateTime.Now;

		public LendingMruCache(TimeSpan retentionPeriod = default(TimeSpan))
		{
			// A zero period, including the default argument, becomes 30 minutes.
			RetentionPeriod = retentionPeriod.TotalMilliseconds == 0 ? new TimeSpan(0, 30, 0) 
				: retentionPeriod;
		}

		private TimeSpan RetentionPeriod { get; }

		public bool TryBorrow(TKey key, out TValue value)
		{
			value = default(TValue);

			LendingCacheItem<TKey,TValue> cacheItem;
			if (!CacheItems.TryRemove(key, out cacheItem)) return false;
			cacheItem.Touch();
			value = cacheItem.Value;
			return true;
		}

		public void Return(TKey key, TValue value)
		{
			var cacheItem = new LendingCacheItem<TKey,TValue>(key, value);
			// TryAdd keeps any entry already under the key, so a returned value is dropped if Add
			// stored another meanwhile.
			CacheItems.TryAdd(key, cacheItem);
		}

		public void Remove(TKey key)
		{
			LendingCacheItem<TKey, TValue> cacheItem;
			CacheItems.TryRemove(key, out cacheItem);
		}

		public LendingCacheItem<TKey, TValue> Add(TKey key, TValue value)
		{
			var cacheItem = new LendingCacheItem<TKey, TValue>(key, value);
			CacheItems[key] = cacheItem;

			return cacheItem;
		}


		public void PurgeStale()
		{
			// Scans at most once per retention period; with the 30-minute default, calls within 30
			// minutes of the last scan return at once.
			if (DateTime.Now - LastPurged < RetentionPeriod) return;

			CacheItems.Values.Where(item => DateTime.Now - item.LastUsed >= RetentionPeriod)
				.ForEach(item =>
				         {
					         LendingCacheItem<TKey, TValue> cacheItem;
					         CacheItems.TryRemove(item.Key, out cacheItem);
				         });

			LastPurged = DateTime.Now;
		}
	}

	public class LendingCacheItem<Tkey, TValue>
	{
		public readonly Tkey Key;
		public readonly TValue Value;

		internal DateTime LastUsed { get; private set; } = DateTime.Now;

		public LendingCacheItem(Tkey key, TValue value)
		{
			Key = key;
			Value = value;
		}

		public TimeSpan Timeout { get; set; }

		public void Touch()
		{
			LastUsed = DateTime.Now;
		}

	}
}
