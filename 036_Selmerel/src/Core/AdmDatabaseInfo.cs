/*
 * Serializable named record pairing a cache database's connection info with a virtual database
 * status and error.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class AdmDatabaseInfo : NamedBase
    {
        public DatabaseInfo CacheDbInfo { get; set; }
        public VirtualDbStatus Status { get; set; }
        public ErrorInfo ErrorInfo { get; set; }
    }
}
