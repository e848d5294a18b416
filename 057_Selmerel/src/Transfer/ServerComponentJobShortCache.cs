/*
 * Keeps a short-lived in-memory cache of JobInfoShort records keyed by job id and tenant
 * subdomain. Get and GetJobStatus serve cached entries, batch-load misses per tenant through Load,
 * and fall back to reading a single job. Poll runs one query across the given tenant databases. It
 * evicts every cached running job, drops finished jobs that have been idle for over a second, and
 * then re-adds what the query returned. CachedItems is a ConcurrentDictionary shared by the
 * callers and Poll, and each item's LastAccessed drives the idle eviction.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataTransfer;
using Selmerel.Oql;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    public class ServerComponentJobShortCache : MultiTenantServerComponentBase
    {
        /// <summary>
        /// Jobs whose status HasRun and that were not read for longer than this one second are
        /// evicted in Poll. Running jobs are evicted on every Poll regardless of this value.
        /// </summary>
        private readonly TimeSpan _inactiveJobCacheTime = TimeSpan.FromMilliseconds(1000);

        private ConcurrentDictionary<JobId, JobInfoShortCacheItem> CachedItems { get; } = new();

        public ServerComponentJobShortCache(
            ITenantServerManager tenantServerManager,
            ICurrentTimeProvider currentTimeProvider,
            AppConfig appConfig)
            : base(tenantServerManager, currentTimeProvider)
        {
        }

        protected override int PulseCount => 5;

        /// <summary>
        /// Returns one entry per requested id, so result[i] always matches jobIds[i]. Hits refresh
        /// LastAccessed. Misses are loaded in one batch and then looked up again. An id that is
        /// still absent is read on its own, so no element is left null.
        /// </summary>
        public JobInfoShort[] Get(long[] jobIds, string tenantSubdomain)
        {
            var result = new JobInfoShort[jobIds.Length];
            var ids = new List<JobId>();

            for (int i = 0; i < jobIds.Length; i++)
            {
                var jobId = new JobId(jobIds[i], tenantSubdomain);
                if (CachedItems.TryGetValue(jobId, out var item))
                {
                    result[i] = item.JobInfo;
                    item.LastAccessed = System.DateTime.UtcNow;
                    continue;
                }

                ids.Add(jobId);
            }

            // When every id is a hit, the database is not touched. This also covers an empty
            // jobIds, which returns an empty array.
            if (ids.Count == 0)
                return result;

            // Load catches and reports its own exceptions, so a failed batch falls through to the
            // per-id reads below.
            Load(ids.ToArray());

            for (int i = 0; i < jobIds.Length; i++)
            {
                var jobId = new JobId(jobIds[i], tenantSubdomain);
                if (CachedItems.TryGetValue(jobId, out var item))
                {
                    result[i] = item.JobInfo;
                    continue;
                }

                // A job the batch did not return is read on its own; if still missing it is
                // reported as Unknown rather than null.
                result[i] = new JobInfoPersister(GetDatabaseInfo(jobId.TenantSubdomain)).GetJobInfoShort(jobId.Id) ??
                            new JobInfoShort
                            {
                                Id = jobId.Id,
                                Status = JobStatus.Unknown,
                                TenantSubdomain = jobId.TenantSubdomain
                            };
            }

            return result;
        }

        /// <summary>
        /// A miss calls Get with a one-element array, which loads and caches the job. A hit
        /// refreshes LastAccessed so the entry survives idle eviction.
        /// </summary>
        public JobStatus GetJobStatus(long id, string tenantSubdomain)
        {
            var jobId = new JobId(id, tenantSubdomain);
            if (!CachedItems.TryGetValue(jobId, out var item))
            {
                return Get([id], tenantSubdomain).First().Status;
            }

            item.LastAccessed = System.DateTime.UtcNow;
            return item.JobInfo.Status;
        }

        /// <summary>
        /// An empty list returns before any query. One JobInfoShortPersister2 query spans all the
        /// given databases and runs on a connection opened on the first one. The tenant placeholder
        /// column is passed to RunSqlQuery. Exceptions are raised as error events rather than
        /// thrown.
        /// </summary>
        protected override void Poll(IReadOnlyList<DatabaseInfo> dbInfos)
        {
            if (dbInfos.Count == 0)
                return;

            try
            {
                var persister = new JobInfoShortPersister2(dbInfos ,true);
                var query = persister.BuildJobInfoShortQuery();
                var placeholderColumn = GetTenantSubdomainPlaceholderColumn(query);

                using var connection = dbInfos[0].CreateAndOpenConnection(HostConnectionUsage.None);
                var infos = persister.RunSqlQuery(query, connection, null, placeholderColumn);

                // Running jobs are removed before Update, so their status comes only from this
                // poll. A running job the query did not return leaves the cache and is reloaded by
                // the next Get.
                RemoveActiveJobInfos();
                Update(infos);
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(new ErrorInfo(ex));
            }
        }

        /// <summary>
        /// Groups the ids by tenant so each tenant database is queried once with its id array.
        /// TenantSubdomain is stamped onto each result so AddOrUpdate builds the same JobId key
        /// that Get looks up. An exception skips the remaining tenants and is reported, not thrown.
        /// </summary>
        private void Load(JobId[] ids)
        {
            try
            {
                var groups = ids.GroupBy(id => id.TenantSubdomain);
                foreach (var group in groups)
                {
                    string tenantSubdomain = group.Key;

                    var dbInfo = GetDatabaseInfo(tenantSubdomain);

                    var persister = new JobInfoPersister(dbInfo);
                    var infos = persister.GetJobInfosShort(group.Select(id => id.Id).ToArray());
                    foreach (var info in infos)
                    {
                        info.TenantSubdomain = tenantSubdomain;
                        AddOrUpdate(info);
                    }
                }
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(new ErrorInfo(ex));
            }
        }

        private void Update(IEnumerable<JobInfoShort> infos)
        {
            // Idle entries are pruned before the poll results are added, so a pruned job that the
            // poll returns comes back as a new item with the current time.
            RemoveInactiveJobsNotAccessedRecently();

            foreach (var info in infos)
            {
                AddOrUpdate(info);
            }
        }

        private void RemoveActiveJobInfos()
        {
            // Removing entries while enumerating a ConcurrentDictionary does not throw, though
            // concurrent changes may or may not be seen.
            var activeCachedItems = CachedItems.Where(item => item.Value.JobInfo.Status.IsRunning());

            foreach (var item in activeCachedItems)
            {
                CachedItems.TryRemove(item.Key, out _);
            }
        }

        /// <summary>
        /// An existing entry is updated in place and its LastAccessed refreshed. A new entry takes
        /// the current time from the item's initializer.
        /// </summary>
        private void AddOrUpdate(JobInfoShort info)
        {
            var key = new JobId(info.Id, info.TenantSubdomain);

            if (CachedItems.TryGetValue(key, out JobInfoShortCacheItem cachedItem))
            {
                cachedItem.JobInfo = info;
                cachedItem.LastAccessed = System.DateTime.UtcNow;
                return;
            }

            var newCachedItem = new JobInfoShortCacheItem { JobInfo = info };
            CachedItems.TryAdd(key, newCachedItem);
        }

        private void RemoveInactiveJobsNotAccessedRecently()
        {
            // Both conditions must hold. For example, a job whose status HasRun and that was last
            // read 1.5 s ago is removed, while one read 0.4 s ago stays.
            var itemsToRemove = CachedItems.Where(item =>
                item.Value.JobInfo.Status.HasRun()
                && System.DateTime.UtcNow - item.Value.LastAccessed > _inactiveJobCacheTime);

            foreach (var item in itemsToRemove)
            {
                CachedItems.TryRemove(item.Key, out _);
            }
        }

        /// <summary>
        /// This holder is mutable so that hits can update LastAccessed and AddOrUpdate can swap
        /// JobInfo without replacing the dictionary entry.
        /// </summary>
        private class JobInfoShortCacheItem
        {
            public JobInfoShort JobInfo { get; set; }
            public System.DateTime LastAccessed { get; set; } = System.DateTime.UtcNow;
        }
    }
}
