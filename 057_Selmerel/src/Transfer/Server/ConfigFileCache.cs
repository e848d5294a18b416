/*
 * Caches each file's last write time for 30 seconds so that repeated lookups within that window
 * skip the file system or cloud query. GetLastWriteTime returns a fresh cached value or reads,
 * stores and returns a new one. InvalidateCache drops an entry so the next lookup reads again.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    internal class ConfigFileCache
    {
        private readonly ConcurrentDictionary<string, (DateTime timestamp, DateTime cachedAt)> _timestampCache = new();
        private const int CACHE_EXPIRY_SECONDS = 30;

        public DateTime GetLastWriteTime(string filePath)
        {
            var now = DateTime.Now;

            // Check if we have a recent cached timestamp
            if (_timestampCache.TryGetValue(filePath, out var cached))
            {
                // For example, an entry cached 29.9 seconds ago is returned, while one cached 30
                // seconds ago or more is read again and replaced.
                if ((now - cached.cachedAt).TotalSeconds < CACHE_EXPIRY_SECONDS)
                {
                    return cached.timestamp;
                }
            }

            // Get timestamp and cache it
            var timestamp = filePath.IsCloudPath() ?
                FilePath.GetLastWriteTime(filePath) :
                new FileInfo(filePath).LastWriteTime;

            _timestampCache.AddOrUpdate(filePath,
                (timestamp, now),
                (_, _) => (timestamp, now));

            return timestamp;
        }

        public void InvalidateCache(string filePath)
        {
            _timestampCache.TryRemove(filePath, out _);
        }
    }
}
