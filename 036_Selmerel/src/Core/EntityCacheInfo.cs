/*
 * Describes the cache state of an entity: EntityCacheInfo holds user and system status, error
 * text, last update and job, and cache table details, and derives a single display string from
 * them. EntityCacheInfoDetailed extends it with record counts, scheduling, job history and access
 * statistics, and its copy constructor builds a detailed instance from a basic one.
 */
using System;
using System.Runtime.Serialization;

namespace Selmerel.Core
{
    [Serializable]
    public class EntityCacheInfo : NamedBase
    {

        public EntityCacheInfo() { }
        /// <summary>
        /// Copies only name, statuses, error, last update, last job and cache table; Status,
        /// LastCacheDateTime, RecordsAffected, LogFile, DateCreated and TableName keep their
        /// defaults.
        /// </summary>
        public EntityCacheInfo(EntityCacheInfo info)
        {
            Name=info.Name;
            UserStatus=info.UserStatus;
            SystemStatus = info.SystemStatus;
            ErrorMessage=info.ErrorMessage;
            LastUpdated = info.LastUpdated;
            LastJobId=info.LastJobId;
            CacheTableInfo = info.CacheTableInfo;
        }
        [DataMember]
        public CacheUserStatus UserStatus { get; set; }
        [DataMember]
        public CacheSystemStatus SystemStatus { get; set; }
        [DataMember]
        public string ErrorMessage { get; set; }
        [DataMember]
        public DateTime LastUpdated { get; set; }
        [DataMember]
        public long LastJobId { get; set; }

        [DataMember]
        public TableInfo CacheTableInfo { get; set; }

        /// <summary>
        /// The cache status as the data model's cache table records it (its CacheStatus column).
        /// </summary>
        [DataMember]
        public string Status { get; set; }
        [DataMember]
        public DateTime LastCacheDateTime { get; set; }
        [DataMember]
        public long RecordsAffected { get; set; }
        [DataMember]
        public string LogFile { get; set; }
        [DataMember]
        public DateTime DateCreated { get; set; }
        [DataMember]
        public string TableName { get; set; }

        /// <summary>
        /// Chooses one message by priority: a user-disabled cache wins, then any non-blank error,
        /// then the last update time when the system status is Current, otherwise the system status
        /// description. For example, a disabled cache that also has an error still shows the
        /// disabled description.
        /// </summary>
        public string DisplayInfo
        {
            get
            {
                if (UserStatus == CacheUserStatus.Disabled)
                {
                    return EnumProcessor.GetDescription(CacheUserStatus.Disabled);
                }
                else if (!string.IsNullOrWhiteSpace(ErrorMessage))
                {
                    return ErrorMessage;
                }
                else if (SystemStatus == CacheSystemStatus.Current)
                {
                    // LastUpdated is converted to local time before formatting.
                    return $"Cache was last updated on {LastUpdated.ToLocalTime()}";
                }
                else return EnumProcessor.GetDescription(SystemStatus);
            }
        }
    }
    [Serializable]
    public class EntityCacheInfoDetailed : EntityCacheInfo
    {
        public EntityCacheInfoDetailed() { }
        public EntityCacheInfoDetailed(EntityCacheInfo info) : base(info)
        {
        }
        [DataMember]
        public int CacheTableRecordCount { get; set; }
        [DataMember]
        public ScheduledJobTransfer ScheduledTask { get; set; }
        /// <summary>
        /// Starts as an empty array rather than null.
        /// </summary>
        [DataMember]
        public JobInfo[] JobInfos { get; set; } = Array.Empty<JobInfo>();
        [DataMember]
        public JobMonitoringInfoBase LastJobInfoDetail { get; set; }
        [DataMember]
        public DateTime LastAccessed { get; set; }
        [DataMember]
        public int TotalAccessedCount { get; set; }
        [DataMember]
        public int AccessCountPerDay { get; set; }
    }
}
