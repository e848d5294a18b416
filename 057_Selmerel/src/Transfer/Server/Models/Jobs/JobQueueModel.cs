using System;

namespace Selmerel.Transfer.Server.Models.Jobs;

/// <summary>
/// A row of the JobQueue table; the *Property constants name its columns.
/// </summary>
public class JobQueueModel
{
	public const string IdProperty                          = nameof(Id);
	public const string ParentIdProperty                    = nameof(ParentId);
	public const string JobSubmissionIdProperty             = nameof(JobSubmissionId);
	public const string StatusProperty                      = nameof(Status);
	public const string PriorityProperty                    = nameof(Priority);
	public const string UserIdProperty                      = nameof(UserId);
	public const string ScheduledTaskIdProperty             = nameof(ScheduledTaskId);
	public const string QueuedTimeProperty                  = nameof(QueuedTime);
	public const string ProcessTypeProperty                 = nameof(ProcessType);
	public const string JobGroupProperty                    = nameof(JobGroup);
	public const string ServerNameProperty                  = nameof(ServerName);
	public const string TakenProperty                       = nameof(Taken);
	public const string IsMarkedForDelayedExecutionProperty = nameof(IsMarkedForDelayedExecution);
	public const string CreateDtTmProperty                  = nameof(CreateDtTm);
	public const string UpdateDtTmProperty                  = nameof(UpdateDtTm);

	public long     Id                          { get; set; }
	public long     ParentId                    { get; set; }
	public Guid     JobSubmissionId             { get; set; }
	public string   Status                      { get; set; }
	public int      Priority                    { get; set; }
	public string   UserId                      { get; set; }
	public long     ScheduledTaskId             { get; set; }
	public DateTime QueuedTime                  { get; set; }
	public string   ProcessType                 { get; set; }
	public string   JobGroup                    { get; set; }
	public string   ServerName                  { get; set; }
	public bool     Taken                       { get; set; }
	public bool     IsMarkedForDelayedExecution { get; set; }
	public DateTime CreateDtTm                  { get; set; }
	public DateTime UpdateDtTm                  { get; set; }
}
