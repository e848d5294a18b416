/*
 * Holds one session's cached sources in a concurrent map keyed by the action's hash code, so
 * actions with equal hash codes share one SourceCache. Deposits and lookups both fetch or create
 * the entry and refresh its LastUsed. Disposing the session disposes every source, which deletes
 * their files, and FlushStaleItems drops sources idle for more than ten minutes.
 */
using Selmerel.Core;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Selmerel.Transfer.Server 
{
    public class SessionCache : DisposableBase {
        private TimeSpan RetentionTime { get;  } =  TimeSpan.FromMinutes(10);
        private ConcurrentDictionary<int,SourceCache> SourceCacheDict { get; } = new ();

        public Guid SessionGuid { get; set; }
        public DateTime LastUsed { get; set; }
        public void FlushStaleItems()
        {
            // Removes entries while iterating the values, which the concurrent dictionary allows.
            SourceCacheDict.Values.ForEach(sourceCache =>
            {
                if (IsCacheExpired(sourceCache))
                {
                    if (SourceCacheDict.TryRemove(sourceCache.SourceHash, out var item) )
                    {
                        sourceCache.Dispose();
                    }
                }
            });
        }
        public void DepositReader(ReaderProperties readerProperties)
        {
            var sourceCache = GetSourceCache(readerProperties.Action);
            sourceCache.DepositReader(readerProperties.Reader, readerProperties.CacheFilePath);
        }
        public IReader GetReader(FlowDocumentItemAction action)
        {
            var sourceCache = GetSourceCache(action);
            // Returns null until a reader has been deposited for this action's source.
            return sourceCache.GetReader(action);
        }

        private SourceCache GetSourceCache(FlowDocumentItemAction action)
        {
            var cacheHashCode = action.GetHashCode();
            if (!SourceCacheDict.TryGetValue(cacheHashCode, out var sourceCache))
            {
                sourceCache = CreateNewSourceCache(action);
            }

            // TryAdd fails if the entry was found above or if another thread added one first; the
            // stored entry is then returned.
            if (!SourceCacheDict.TryAdd(cacheHashCode, sourceCache))
            {
                sourceCache = SourceCacheDict[cacheHashCode];
            }

            sourceCache.LastUsed = DateTime.Now;
            return sourceCache;
        }

        private static SourceCache CreateNewSourceCache(FlowDocumentItemAction action)
        {
            return new SourceCache
            {
                Action = action,
                LastUsed = DateTime.Now,
                SourceHash = action.GetHashCode(),
            };
        }

        private bool IsCacheExpired(SourceCache sourceCache)
        {
            // E.g., a source last used 11 minutes ago has expired, while one at exactly 10 minutes
            // has not, because the test is strictly greater.
            var retainedPeriod = DateTime.Now - sourceCache.LastUsed;
            return retainedPeriod > RetentionTime;
        }

        protected override void Dispose(bool disposing) 
        {
            if (disposing)
            {
                SourceCacheDict.Values.ForEach(item => item.Dispose());
            }
            base.Dispose(disposing);
        }
    }
}
