/*
 * Maps one row of the JobQueue table to a class through persistence attributes. The attributes
 * rename columns, set enum storage and lengths, and keep in-memory members such as Job, SessionId,
 * JobResumeId and AsyncJobResponse out of the table. JobQueueItemPersisterWithParams binds the
 * generic parameterized persister to this type.
 */
using System;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer.Server;

[PersistableTable("JobQueue", IsXmlDataCompressed = true)]
public class JobQueueItem : PersistableBase
{
    /// <summary>
    /// Empty on a new item; every insert path in JobQueue replaces Empty with a new Guid.
    /// </summary>
    [PersistableColumn(ColumnName = "JobSubmissionId")]
    public Guid JobSubmissionId { get; set; }

    /// <summary>
    /// Marked as system-generated, but JobQueue fills it from the sequence or the bulk writer
    /// before insert.
    /// </summary>
    [PersistableColumn(ColumnName = "Id", ColumnFlags = PersistableColumnFlags.SystemGenerated)]
    public override long Id { get; set; }

    /// <summary>
    /// Not stored. Builders set it, and SetJobItemMetadata and the synchronous inserts dereference
    /// it.
    /// </summary>
    [PersistableColumnIgnore]
    public Job Job { get; set; }

    /// <summary>
    /// Stored as its number, as the persister's reader converts it and the dequeue orders by it.
    /// </summary>
    [PersistableColumn(EnumStorage = EnumStorage.Value)]
    public JobPriority Priority { get; set; }

    public long ParentId { get; set; }

    [PersistableColumnIgnore]
    public long SessionId { get; set; }

    public string Status { get; set; }

    /// <summary>
    /// The property name differs from its column, ScheduledTaskId.
    /// </summary>
    [PersistableColumn(ColumnName = "ScheduledTaskId")]
    public long ScheduleItemId { get; set; }

    /// <summary>
    /// Stored as the UserInfo's string form, nullable, and at most 100 characters.
    /// </summary>
    [PersistableColumn(ColumnName = "UserId", ColumnFlags = PersistableColumnFlags.Nullable | PersistableColumnFlags.ToString, Length = 100)]
    public UserInfo UserInfo { get; set; }

    /// <summary>
    /// Stored by name, as the dequeue filters and the persister's reader compare and parse it.
    /// </summary>
    [PersistableColumn(EnumStorage = EnumStorage.Name)]
    public ServerJobType ProcessType { get; set; }

    public DateTime QueuedTime { get; set; }

    [PersistableColumn(DbType = CoreDbType.NVarChar, Length = 128)]
    public string JobGroup { get; set; }

    [PersistableColumn(DbType = CoreDbType.NVarChar, Length = 100)]
    public string ServerName { get; set; }

    /// <summary>
    /// Set by InsertTaken and UpdateJobItemToTaken when a row is written as already claimed.
    /// </summary>
    public bool Taken { get; set; }

    [PersistableColumnIgnore]
    public Guid JobResumeId { get; set; }

    [PersistableColumnIgnore]
    public string AsyncJobResponse { get; set; }

    public bool IsMarkedForDelayedExecution { get; set; }
}

/// <summary>
/// Adds no members; it only fixes the generic persister's type to JobQueueItem.
/// </summary>
public class JobQueueItemPersisterWithParams : DbPersisterWithParams<JobQueueItem>
{
    public JobQueueItemPersisterWithParams(DatabaseInfo dbInfo) : base(dbInfo)
    {
    }
}
