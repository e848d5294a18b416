using System;
using Selmerel.Transfer.Log;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// The data profile of a catalog artifact, read from its profile log, with the artifact id and the
    /// time the profile was last made.
    /// </summary>
    public class DataProfileDTO
    {
        public DataProfileDTO()
        {
        }

        public DataProfileDTO(DataProfile profile, long artifactId, DateTime? lastRunTime)
        {
            Profile = profile;
            ArtifactId = artifactId;
            LastRunTime = lastRunTime;
        }

        public DataProfile Profile { get; set; }

        public long ArtifactId { get; set; }

        public DateTime? LastRunTime { get; set; }
    }
}
