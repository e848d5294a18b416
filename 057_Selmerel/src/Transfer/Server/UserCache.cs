/*
 * Caches users loaded from the persister, keyed by id, with case-insensitive name and email
 * indexes that map back to ids. Each id holds a Lazy, so simultaneous first lookups of one id
 * share a single persister call. Name and email lookups go through the id path when the index
 * already knows the id; otherwise they load the user directly and fill the indexes. Entries record
 * their last use and a use count. MaintainCache removes entries older than the retention period
 * and then the least recently used entries beyond capacity.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    internal class UserCache : IUserCache
    {
        private readonly int _capacity;
        private readonly TimeSpan _retention;

        private readonly ConcurrentDictionary<long, Lazy<CacheInfo<User>>> _byId;
        private readonly ConcurrentDictionary<string, long> _nameToId;
        private readonly ConcurrentDictionary<string, long> _emailToId;
        
        private UserInfoPersister userPersister;
        

        public UserCache(UserInfoPersister userPersister, int capacity, TimeSpan retentionTime)
        {
            this.userPersister = userPersister;
            // A capacity of zero or less is raised to 1.
            _capacity = Math.Max(1, capacity);
            _retention = retentionTime <= TimeSpan.Zero ? TimeSpan.FromMinutes(10) : retentionTime;
            _byId = new ConcurrentDictionary<long, Lazy<CacheInfo<User>>>();
            // With OrdinalIgnoreCase, "Alice" and "alice" find the same id.
            _nameToId = new ConcurrentDictionary<string, long>(StringComparer.OrdinalIgnoreCase);
            _emailToId = new ConcurrentDictionary<string, long>(StringComparer.OrdinalIgnoreCase);
        }

        public User GetOrAdd(long id)
        {
            // ConcurrentDictionary.GetOrAdd may build more than one Lazy under contention but
            // stores only one. The persister runs only when a stored Lazy's Value is first read.
            var lazy = _byId.GetOrAdd(id, k => new Lazy<CacheInfo<User>>(() =>
            {
                var u = userPersister.GetUserById(k);
                // A user that is not found becomes a placeholder with a null Value. It is removed
                // just below, so the next call queries the persister again.
                if (u == null)
                {
                    return new CacheInfo<User>
                    {
                        LastUsed = DateTime.MinValue,
                        Value = null
                    };
                }

                var entry = NewEntry(u);
                BackfillIndexes(u);
                return entry;
            }, LazyThreadSafetyMode.ExecutionAndPublication));

            CacheInfo<User> cached;
            try
            {
                cached = lazy.Value;
            }
            catch
            {
                _byId.TryRemove(id, out _);
                throw;
            }

            if (cached.Value == null)
            {
                _byId.TryRemove(id, out _);
                return null;
            }

            Touch(cached);
            return cached.Value;
        }

        public User GetOrAdd(Username userName)
        {
            var key = userName.Name?.Trim();
            if (string.IsNullOrEmpty(key)) return null;

            // If the indexed id was evicted in the meantime, the id path reloads it from the
            // persister.
            if (_nameToId.TryGetValue(key, out var existingId))
                return GetOrAdd(existingId);
            
            var u = userPersister.GetUserByUserName(key); 
            if (u == null) return null;
            
            // If another thread already cached this id, its entry is kept and u is discarded. A
            // fresh entry starts at UseCount 1 and Touch raises it to 2.
            var entry = _byId.GetOrAdd(u.Id, _ => new Lazy<CacheInfo<User>>(() => NewEntry(u), LazyThreadSafetyMode.ExecutionAndPublication)).Value;
            BackfillIndexes(u);
            Touch(entry);
            return entry.Value;

        }

        public User GetOrAdd(UserEmail email)
        {
            var key = email.Email?.Trim();
            if (string.IsNullOrEmpty(key)) return null;

            if (_emailToId.TryGetValue(key, out var existingId))
                return GetOrAdd(existingId);

            var u = userPersister.GetUserByEmail(key); 
            if (u == null) return null;
            
            
            var entry = _byId.GetOrAdd(u.Id, _ => new Lazy<CacheInfo<User>>(() => NewEntry(u), LazyThreadSafetyMode.ExecutionAndPublication)).Value;
            BackfillIndexes(u);
            Touch(entry);
            return entry.Value;
        }

        public void RemoveFromCache(long id)
        {
            // The name and email indexes are cleared only when the Lazy has already produced a
            // user. Otherwise their entries stay and point to an id that will reload on the next
            // lookup.
            if (!_byId.TryRemove(id, out var lazy)) return;
            
            if (lazy == null)
                return; 
            
            if (lazy.IsValueCreated && lazy.Value?.Value is {} u)
            {
                if (!string.IsNullOrWhiteSpace(u.UserName))
                    _nameToId.TryRemove(u.UserName, out _);
                if (!string.IsNullOrWhiteSpace(u.NormalizedEmailAddress))
                    _emailToId.TryRemove(u.NormalizedEmailAddress, out _);
            }
        }

        public void RemoveFromCache(string userName)
        {
            var key = userName?.Trim();
            if (string.IsNullOrEmpty(key)) return;
            
            // Removing by id afterwards also clears the user's email index entry.
            if (_nameToId.TryRemove(key, out var id))
                RemoveFromCache(id);
        }
        
        public void MaintainCache()
        {
            RemoveStaleObjects();
            RemoveLeastRecentlyOverCapacityItems();
        }

        private static CacheInfo<User> NewEntry(User u) => new()
        {
            LastUsed = DateTime.UtcNow,
            UseCount = 1,
            Value = u
        };

        private void BackfillIndexes(User u)
        {
            if (!string.IsNullOrWhiteSpace(u.UserName))
                _nameToId[u.UserName] = u.Id;                    
            if (!string.IsNullOrWhiteSpace(u.NormalizedEmailAddress))
                _emailToId[u.NormalizedEmailAddress] = u.Id;
        }

        private static void Touch(CacheInfo<User> e)
        {
            e.LastUsed = DateTime.UtcNow;
            // Interlocked.Increment needs UseCount to be a field, which is why CacheInfo exposes
            // plain public fields.
            Interlocked.Increment(ref e.UseCount);
        }

        
        private void RemoveStaleObjects()
        {
            var cutoff = DateTime.UtcNow - _retention;

            foreach (var (key, lazy) in _byId)
            {
                // Lazies that have not been evaluated are skipped, so maintenance never triggers a
                // persister load.
                if (!lazy.IsValueCreated) continue; 
                var entry = lazy.Value;             

                // With the default 10-minute retention, an entry last used 15 minutes ago falls
                // before the cutoff and is removed.
                if (entry.Value == null || entry.LastUsed < cutoff)
                    RemoveFromCache(key);            
            }
        }

        private void RemoveLeastRecentlyOverCapacityItems()
        {
            // For example, with capacity 100 and 103 entries, excess is 3, and the three loaded
            // users with the oldest LastUsed are evicted.
            int excess = _byId.Count - _capacity;
            if (excess <= 0) return;

            var victims = _byId
                .Where(kv => kv.Value is { IsValueCreated: true, Value: { Value: not null } })
                .OrderBy(kv => kv.Value.Value.LastUsed)
                .Take(excess)
                .Select(kv => kv.Key)
                .ToList();

            foreach (var id in victims)
                RemoveFromCache(id);

            // Entries that are not yet loaded could not be ranked above, so if the count is still
            // over capacity, some of them are removed in dictionary order.
            excess = _byId.Count - _capacity;
            if (excess <= 0) return;

            var stillUncreated = _byId
                .Where(kv => !kv.Value.IsValueCreated)
                .Take(excess)
                .Select(kv => kv.Key)
                .ToList();

            foreach (var id in stillUncreated)
                RemoveFromCache(id);
        }

    }

    /// <summary>
    /// These wrapper records let the GetOrAdd overloads tell a name lookup from an email lookup,
    /// since both would otherwise be strings.
    /// </summary>
    internal record Username(string Name);
    internal record UserEmail(string Email);
    internal class CacheInfo<TClass>
    {
        public DateTime LastUsed;
        public int UseCount;
        public TClass Value;
    }
}
