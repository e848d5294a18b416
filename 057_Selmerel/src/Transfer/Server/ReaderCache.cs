/*
 * Caches readers per session in a concurrent map from session id to SessionCache.
 * Options.SessionId chooses the session that every get or deposit call works on; the session is
 * created on first use and its LastUsed is stamped on each call. The flush methods remove sessions
 * matching a predicate and dispose them, while ResetCache only clears the map.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public class ReaderCache : IReaderCache 
    {
        private ConcurrentDictionary<Guid, SessionCache> SessionCacheDict { get; } = new();
        public ReaderCache(ReaderCacheOptions options)
        {
            Options = options;
        }

        public ReaderCacheOptions Options { get; set; }

        public void ResetCache()
        {
            SessionCacheDict.Clear();
        }

        public void FlushItems(Func<Guid,bool> itemExpired)
        {
            SessionCacheDict.Keys.Where(itemExpired)
                .ForEach(guid =>
                {
                    if (SessionCacheDict.TryRemove(guid, out var item))
                    {
                        item.Dispose();
                    }
                });
        }

        public void FlushSessions()
        {
            FlushItems(_ => true);
        }

        public void FlushStaleSessions()
        {
            // A session is stale when its idle time exceeds Options.SessionRetentionTime; e.g.,
            // with 30 minutes set, a session last used 31 minutes ago is removed.
            FlushItems(sessionGuid => SessionCacheDict.TryGetValue(sessionGuid, out var sessionCache) && DateTime.Now - sessionCache.LastUsed > Options.SessionRetentionTime);
        }

        public IReader GetCacheReader(FlowDocumentItemAction action) 
        {
            var sessionCache = GetSessionCache();
            return sessionCache.GetReader(action);
        }

        public void DepositReader(ReaderProperties readerProperties) 
        {
            var sessionCache = GetSessionCache();
            sessionCache.DepositReader(readerProperties);
        }

        private SessionCache GetSessionCache()
        {
            // Read on each call, so changing Options.SessionId switches later calls to another
            // session.
            var sessionGuid = Options.SessionId;

            SessionCache CreateNewSessionCache()
            {
                return new SessionCache
                {
                    SessionGuid = sessionGuid,
                };
            }

            if (!SessionCacheDict.TryGetValue(sessionGuid, out var sessionCache))
            {
                sessionCache = CreateNewSessionCache();
            }

            // TryAdd fails both when the entry was found above and when another thread added one
            // first; in either case the stored entry is used, so one SessionCache per id is
            // shared.
            if (!SessionCacheDict.TryAdd(sessionCache.SessionGuid, sessionCache))
            {
                sessionCache = SessionCacheDict[sessionGuid];
            }

            sessionCache.LastUsed = DateTime.Now;
            return sessionCache;
        }
    }
}
