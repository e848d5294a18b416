/*
 * Caches values by key, where an entry expires once it has gone unread for longer than the
 * expiration time, and each successful TryGet pushes that deadline forward. Stale entries are
 * handled in three places: TryGet removes them, GetAll skips them, and a timer sweeps them out of
 * the shared dictionary until Dispose stops it.
 */
using System.Collections.Concurrent;


namespace Selmerel.DataTransfer.MemoryManagement
{
    public class SlidingWindowCache<TKey, TValue>
    {
        private readonly ConcurrentDictionary<TKey, CacheEntry> _cache = new();
        private readonly TimeSpan _expirationTime;
        private readonly Timer _cleanupTimer;
        private readonly object _cleanupLock = new();
        private bool _disposed;

        private class CacheEntry
        {
            public TValue Value { get; set; }
            public DateTime LastAccessed { get; set; }

            public CacheEntry(TValue value)
            {
                Value = value;
                LastAccessed = DateTime.UtcNow;
            }
        }

        public SlidingWindowCache(TimeSpan expirationTime, TimeSpan? cleanupInterval = null)
        {
            _expirationTime = expirationTime;
            var interval = cleanupInterval ?? TimeSpan.FromMinutes(5);
            // The first sweep runs one interval after construction and then repeats at that
            // interval; the default interval is five minutes.
            _cleanupTimer = new Timer(CleanupCallback, null, interval, interval);
        }

        public void Set(TKey key, TValue value)
        {
            // Each Set stores a fresh entry, so overwriting a key also restarts its expiry window
            // from now.
            _cache.AddOrUpdate(key, new CacheEntry(value), (_, _) => new CacheEntry(value));
        }

        public bool TryGet(TKey key, out TValue value)
        {
            value = default;

            if (_cache.TryGetValue(key, out var entry))
            {
                var now = DateTime.UtcNow;
                // With a ten-minute expiration, an entry read at minute 0 and again at minute 9 is
                // refreshed to 9, so a read at minute 20 sees 11 minutes elapsed and misses.
                if (now - entry.LastAccessed <= _expirationTime)
                {
                    entry.LastAccessed = now; // Refresh the sliding window
                    value = entry.Value;
                    return true;
                }
                else
                {
                    // A stale entry is dropped here on read rather than left for the next timer
                    // sweep.
                    _cache.TryRemove(key, out _);
                }
            }

            return false;
        }

        public void Remove(TKey key)
        {
            _cache.TryRemove(key, out _);
        }

        public IEnumerable<KeyValuePair<TKey, TValue>> GetAll()
        {
            // The cut-off time is taken when GetAll is called, but the query runs lazily during
            // enumeration. Stale entries are skipped, not removed, and being listed here does not
            // refresh them.
            var now = DateTime.UtcNow;
            return _cache
                .Where(kvp => now - kvp.Value.LastAccessed <= _expirationTime)
                .Select(kvp => new KeyValuePair<TKey, TValue>(kvp.Key, kvp.Value.Value));
        }

        private void CleanupCallback(object state)
        {
            // Timer ticks that fire after Dispose return without sweeping.
            if (_disposed) return;

            lock (_cleanupLock)
            {
                var now = DateTime.UtcNow;
                // An entry aged exactly the expiration time is kept here, which matches the
                // inclusive check in TryGet.
                var expiredKeys = _cache
                    .Where(kvp => now - kvp.Value.LastAccessed > _expirationTime)
                    .Select(kvp => kvp.Key)
                    .ToList();

                foreach (var key in expiredKeys)
                {
                    _cache.TryRemove(key, out _);
                }
            }
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _cleanupTimer?.Dispose();
                _disposed = true;
            }
        }
    }
}
