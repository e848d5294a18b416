/*
 * Keeps ETagCachedItem entries by request key in a concurrent map that request threads and a
 * background timer share. Deposit replaces and disposes any earlier item for the key. On a miss,
 * lookups return an empty tag or null data. Removal goes through Remove, so a dropped item is
 * disposed and its temporary file deleted. The timer purges entries a day old or older, while
 * Flush drops every entry present when it runs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Cache to store Request &amp; ETags
    /// </summary>
    public class EtagsCache : DisposableBase, IEtagCache
    {
        /// <summary>
        /// Entries of at least this age since CreatedDtm are purged on a timer tick; e.g., an item
        /// 23.9 hours old survives the tick.
        /// </summary>
        private const int RetentionHours = 24;

        private readonly SelmerelTimer Timer;
        private readonly ConcurrentDictionary<string, ETagCachedItem> _Map = new();

        public EtagsCache()
        {
            // The interval argument is 10 * 60 * 1000 = 600,000.
            Timer = new SelmerelTimer(10 * 60 * 1000);
            Timer.Elapsed += Timer_Elapsed;
            Timer.Start();
        }

        public void Remove(string key)
        {
            if (_Map.TryRemove(key, out var item))
            {
                item.Dispose();
            }
        }

        public void Deposit(string key, ETagCachedItem item)
        {
            if (_Map.ContainsKey(key))
            {
                Upsert(key, item);
                return;
            }

            _Map.TryAdd(key, item);
        }

        public string GetEtag(string key)
        {
            if (!_Map.TryGetValue(key, out var cachedItem))
            {
                return string.Empty;
            }

            return cachedItem.Etag;
        }

        public RecordObject GetData(string key, IFlowRuntimeContext context)
        {
            if (!_Map.TryGetValue(key, out var item))
            {
                return null;
            }

            return item.GetData(context);
        }

        public void Flush()
        {
            RemoveExpired(CanFlush);
        }

        private void Timer_Elapsed(object sender, EventArgs e)
        {
            RemoveExpired(IsExpired);
        }

        /// <summary>
        /// Looks the key up again because another thread may have removed it since the key snapshot
        /// was taken; a missing key counts as not expired.
        /// </summary>
        private bool IsExpired(string key)
        {
            if (_Map.TryGetValue(key, out var item))
            {
                return (DateTime.Now - item.CreatedDtm).TotalHours >= RetentionHours;
            }

            return false;
        }

        private void RemoveExpired(Func<string, bool> itemExpired)
        {
            // Filters a snapshot of the keys and hands each match to Remove, which disposes the
            // item.
            _Map.Keys.Where(itemExpired).ForEach(Remove);
        }

        private void Upsert(string key, ETagCachedItem item)
        {
            if (!_Map.TryRemove(key, out var cachedItem)) return;

            cachedItem.Dispose();
            _Map.TryAdd(key, item);
        }
        /// <summary>
        /// True for any key still present, so Flush empties the map of everything present when it
        /// runs.
        /// </summary>
        private bool CanFlush(string key)
        { 
            return _Map.TryGetValue(key, out _); 
        }
    }
}
