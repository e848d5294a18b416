/*
 * Maps a key to a pool of interchangeable cached processes; keys compare case-insensitively under
 * the current culture. Processes are filed under their own cache key, while requests are looked up
 * through GetRequestKey, so a subclass must make both produce the same string for a match.
 */
using System;
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.Server
{
	internal abstract class ProcessCacheCollectionBase<TCachedProcess, TRequest>
		where TCachedProcess : class, ICachedProcess
		where TRequest : class,  IRequestBase
	{
		private readonly ConcurrentDictionary<string, ProcessCollection<TCachedProcess>> _Dictionary = new ConcurrentDictionary<string, ProcessCollection<TCachedProcess>>(StringComparer.CurrentCultureIgnoreCase);


		protected abstract string GetRequestKey(TRequest request);

		public void Add(TCachedProcess process)
		{
			var key = process.GetCacheKey();

			if (!_Dictionary.TryGetValue(key, out var pipelines))
			{
				pipelines  = new ProcessCollection<TCachedProcess>();
				// If two threads create a pool for the same new key, TryAdd keeps only one of
				// them.
				_Dictionary.TryAdd(key,pipelines);
			}

			// Re-reading the dictionary puts the process into the pool that was actually stored,
			// not a losing copy.
			pipelines = _Dictionary[key];
			pipelines.Add(process);
		}
		
		public TCachedProcess GetOrDefault(TRequest request)
		{
			var key = GetRequestKey(request);
			// Takes the oldest process out of the pool for the request's key; an unknown key or an
			// empty pool gives null.
			return !_Dictionary.TryGetValue(key, out var processes) ? null : processes.GetOrDefault();
		}
		
		public void Remove(TCachedProcess process)
		{
			if (!_Dictionary.TryGetValue(process.GetCacheKey(), out var processes))
			{
				return;
			}

			processes.Remove(process.Id);
		}

		public void Clear(string key)
		{
			// Drops the whole pool for the key; the processes in it are not disposed here.
			_Dictionary.TryRemove(key, out _);
		}
	}
}
