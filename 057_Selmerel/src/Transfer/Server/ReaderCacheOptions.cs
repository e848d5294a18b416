/*
 * Settings for ReaderCache; SessionId picks the working session, and SessionRetentionTime sets
 * when FlushStaleSessions drops an idle one.
 */
using System;

namespace Selmerel.Transfer.Server
{
    public class ReaderCacheOptions
    {
        public int MaxRecordCount { get; set; }
        public TimeSpan SessionRetentionTime { get; set; }
        public TimeSpan ReaderRetentionTime { get; set; }
        public int MaxCacheReaders { get; set; }
        public int MaxCacheSessions { get; set; }
        public Guid SessionId { get; set; }
    }
}
