/*
 * Serializable description of a virtual database: its status, name, deployed model id, archive and
 * model paths, any error, and its cache database connection info.
 */
using System;

namespace Selmerel.Core
{

    [Serializable]
    public class VirtualDbInfo
    {
        public VirtualDbStatus DbStatus { get; set; }
        public string DatabaseName { get; set; }
        public long DeployedModelId { get; set; }
        public string ArchivePath { get; set; }
        public string ModelPath { get; set; }
        public ErrorInfo ErrorInfo { get; set; }
        
        public DatabaseInfo CacheDbInfo { get; set; }

    }
}
