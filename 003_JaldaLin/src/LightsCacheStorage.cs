/*
 * Keeps one LightCache per light, keyed by Uuid. The indexer creates a cache on first access and
 * refreshes its reference values on each later access. ResetCache discards all caches.
 */
using System;
using System.Collections.Generic;

namespace JaldaLin {
	public class LightsCacheStorage {
		public LightCache this [ILight light ] {
			get {
				LightCache cache;

				if (_caches.TryGetValue(light.Uuid, out cache)) {
					cache.FillReferenceValues(light);
					return cache;
				}

				LightCache newCache = LightCache.CreateCache(light);
				_caches[light.Uuid] = newCache;

				return newCache;
			}
		}
		
		/// <summary>
		/// Lights with equal Uuid share one cache even if they are different ILight objects.
		/// </summary>
		readonly Dictionary<long, LightCache> _caches = new Dictionary<long, LightCache>();

		/// <summary>
		/// Reset all caches.
		/// </summary>
		public void ResetCache() {
			_caches.Clear();
		}

		public void ForEach(IEnumerable<ILight> keys, Action<LightCache> action) {
			foreach (var light in keys)
				action(this[light]);
		}
		
	}
}
