/*
 * Keeps short job records in memory so job and status lookups can skip the database. Pulse
 * refreshes at most every 500 ms: it reloads jobs matching a fixed filter after dropping cached
 * entries whose status HasRun reports false. Each update also evicts finished entries left unread
 * longer than the configured time. Get and GetJobStatus serve hits from the dictionary and load
 * misses through JobInfoPersister.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
	internal class JobInfoShortCache
	{
		private readonly IServerComponentHost Host;
		private readonly TimeSpan InactiveJobCacheTime;
		private readonly ConcurrentDictionary<long, JobInfoShortCacheItem> CachedItems = new ConcurrentDictionary<long, JobInfoShortCacheItem>();
		/// <summary>
		/// Starts a day in the past, so the first Pulse refreshes at once.
		/// </summary>
		private DateTime LastUpdated = DateTime.UtcNow.AddDays(-1);

		/// <summary>
		/// The argument is read as milliseconds; for example, 30000 gives finished, unread entries
		/// a 30-second lifetime.
		/// </summary>
		public JobInfoShortCache(IServerComponentHost host, int inactiveJobCacheMilieconds)
		{
			Host = host;
			InactiveJobCacheTime = new TimeSpan(0, 0, 0, 0, inactiveJobCacheMilieconds);
		}

		private class JobInfoShortCacheItem
		{
			public JobInfoShort JobInfo { get; set; }
			public DateTime LastAccessed { get; set; } = DateTime.UtcNow;
		}

		private SqlExpression _FilterExpression;
		/// <summary>
		/// Built on first use and reused for every later refresh.
		/// </summary>
		private SqlExpression FilterExpression => _FilterExpression ?? (_FilterExpression = BuildFilterExpression());


		public void Pulse()
		{
			if ((DateTime.UtcNow - LastUpdated).TotalMilliseconds > 500)
			{
				UpdateActiveAndRecentlyChangedChildJobs();
				LastUpdated = DateTime.UtcNow;
			}
		}

		private void UpdateActiveAndRecentlyChangedChildJobs()
		{
			var persister = new JobInfoPersister(Host);
			var infos = persister.GetJobInfoShort(FilterExpression);

			// Entries of jobs that have not ended are cleared first so jobs that left the filter
			// are not served stale statuses; they reload on the next Get.
			RemoveActiveJobInfos();
			Update(infos);
		}

		/// <summary>
		/// Selects running or queued jobs whose UpdateDtTm is at or after the provider's
		/// now-minus-10 script, or any job whose ParentId is above zero.
		/// </summary>
		private SqlBinaryOperator BuildFilterExpression()
		{
			var runningOrQueuedInClause = JobInfoPersister.GetRunningOrQueuedInClause();
			var greaterThan10MinutesClause = new SqlBinaryOperator(new SqlColumn("UpdateDtTm"),
																   new SqlSnippetExpression(Host.Provider.GetUtcNowMinusIntervalScript(10)),
																   SqlBinaryOperatorType.GreaterThanEqual);

			var running10MinutesClause = new SqlParantheses(new SqlBinaryOperator(runningOrQueuedInClause, greaterThan10MinutesClause, SqlBinaryOperatorType.And));
			var hasParentClause = new SqlBinaryOperator(new SqlColumn("ParentId"), new SqlConstant(0), SqlBinaryOperatorType.GreaterThan);

			return new SqlBinaryOperator(running10MinutesClause, hasParentClause, SqlBinaryOperatorType.Or);
		}

		/// <summary>
		/// Returns jobs that is already in cache and the missing ones from database
		/// </summary>
		public JobInfoShort[] Get(long[] jobIds)
		{
			// The result is index-aligned with jobIds, so duplicate ids each get their own slot.
			// For example, with [5, 7] where only 5 is cached, slot 0 is filled here and 7 is
			// loaded below.
			JobInfoShort[] infos = new JobInfoShort[jobIds.Length];

			var intersectionIds = new List<long>();

			for (int i = 0; i < jobIds.Length; i++)
			{
				if (CachedItems.TryGetValue(jobIds[i], out var item))
				{
					infos[i] = item.JobInfo;
					item.LastAccessed = DateTime.UtcNow;
				}
				else
				{
					intersectionIds.Add(jobIds[i]);
				}
			}

			if (intersectionIds.Count == 0)
			{
				return infos;
			}

			// Load turns database errors into error events, so any id it failed to add falls back
			// to the single-id query below.
			Load(intersectionIds.ToArray());

			for (int i = 0; i < jobIds.Length; i++)
			{
				var id = jobIds[i];
				if (CachedItems.TryGetValue(id, out var item))
				{
					infos[i] = item.JobInfo;
				}
				else
				{
					// A job absent from the database is reported as Unknown, not null, so callers
					// always get one entry per id.
					infos[i] = new JobInfoPersister(Host).GetJobInfoShort(id) ?? new JobInfoShort { Id = id, Status = JobStatus.Unknown };
				}
			}

			return infos;
		}

		/// <summary>
		/// A miss goes through Get, so an id with no database row yields JobStatus.Unknown instead
		/// of failing.
		/// </summary>
		public JobStatus GetJobStatus(long id)
		{
			if (CachedItems.TryGetValue(id, out var item))
			{
				item.LastAccessed = DateTime.UtcNow;
				return item.JobInfo.Status;
			}

			return Get(new []{ id }).First().Status;
		}

		private void Load(long[] ids)
		{
			try
			{
				JobInfoShort[] infos = new JobInfoPersister(Host).GetJobInfosShort(ids);

				foreach (var info in infos)
				{
					AddOrUpdate(info);
				}
			}
			catch (Exception ex)
			{
				Host.RaiseErrorEvent(new ErrorInfo(ex));
			}
		}

		public void Update(JobInfoShort[] infos)
		{
			RemoveInactiveJobsNotAccessedRecently();

			foreach (var info in infos)
			{
				AddOrUpdate(info);
			}
		}

		public void RemoveActiveJobInfos()
		{
			var activeItems = CachedItems.Where(item => !item.Value.JobInfo.Status.HasRun()).ToList();
			foreach (var item in activeItems)
			{
				CachedItems.TryRemove(item.Key, out _);
			}
		}

		/// <summary>
		/// Updating an entry refreshes LastAccessed, while a new item takes its creation time. If
		/// another thread adds the id first, TryAdd keeps that entry and this one is discarded.
		/// </summary>
		private void AddOrUpdate(JobInfoShort info)
		{
			if (CachedItems.TryGetValue(info.Id, out var item))
			{
				item.JobInfo = info;
				item.LastAccessed = DateTime.UtcNow;
			}
			else
			{
				item = new JobInfoShortCacheItem
				{
					JobInfo = info
				};

				CachedItems.TryAdd(info.Id, item);
			}
		}

		private void RemoveInactiveJobsNotAccessedRecently()
		{
			var oldCachedItems = CachedItems.Where(item => HasExpired(item.Value)).ToList();

			foreach (var item in oldCachedItems)
			{
				CachedItems.TryRemove(item.Key, out _);
			}
		}

		/// <summary>
		/// Only entries whose status HasRun reports true can expire here; all others are dropped by
		/// RemoveActiveJobInfos on each refresh.
		/// </summary>
		private bool HasExpired(JobInfoShortCacheItem item)
		{
			return item.JobInfo.Status.HasRun() && DateTime.UtcNow - item.LastAccessed > InactiveJobCacheTime;
		}
	}
}
