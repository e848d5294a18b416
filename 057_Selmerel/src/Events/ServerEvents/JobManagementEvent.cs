/*
 * Carries one job-related occurrence from a server component as an event of type Job, with the
 * job's identity, action, path, timing, user, status, error, type, priority, parent and memory
 * figures. The constructors chain into the id/name/action constructor and then copy whatever their
 * source provides: a bare id with a description, a scheduled job, a queued Job, or a running
 * process. Properties with public setters, such as MessageId, Ended, ErrorInfo and the memory
 * readings, can be filled after construction, while init-only ones are fixed once the object is
 * built. GetEventDataItems flattens everything into name/value pairs after the base class's items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Events.BaseEvents;
using Selmerel.Transfer.Server;

namespace Selmerel.Events.ServerEvents
{
    public class JobManagementEvent : ServerComponentEvent, ITimedEvent
    {       
        /// <summary>
        /// Fixed for every instance, whichever constructor built it.
        /// </summary>
        public override EventType EventType => EventType.Job;

        /// <summary>
        /// JobID
        /// </summary>
        public long JobId { get; init; }

        /// <summary>
        /// Job name
        /// </summary>
        public string JobName { get; init; }

        /// <summary>
        /// Action Type
        /// </summary>
        public JobManagementAction? Action { get; init; }

        /// <summary>
        /// Message ID
        /// </summary>
        public string MessageId { get; set; }

        /// <summary>
        /// Job description
        /// </summary>
        public string Description { get; init; }

        /// <summary>
        /// The loaded job path
        /// </summary>
        public string Path { get; init; }

        /// <summary>
        /// Start Time of Job
        /// </summary>
        public DateTime? Started { get; init; }

        /// <summary>
        /// Job Queue Time
        /// </summary>
        public DateTime? QueuedTime { get; set; }

        /// <summary>
        /// Job End time
        /// </summary>
        public DateTime? Ended { get; set; }

        /// <summary>
        /// User info 
        /// </summary>
        public UserInfo UserInfo { get; init; }

        /// <summary>
        /// Job Status 
        /// </summary>
        public JobStatus? Status { get; init; }

        /// <summary>
        /// Error info
        /// </summary>
        public ErrorInfo ErrorInfo { get; set; }

        /// <summary>
        /// Error/Warning/Info
        /// </summary>
        public override EventVerbosity Verbosity { get; set; } = EventVerbosity.Information;

        /// <summary>
        /// Job Type
        /// </summary>
        public ServerJobType? JobType { get; set; }

        /// <summary>
        /// Job Priority
        /// </summary>
        public JobPriority? Priority { get; init; }

        /// <summary>
        /// True if it's a preview job, false otherwise
        /// </summary>
        public bool? IsPreview { get; set; }

        /// <summary>
        /// Parent Job Id
        /// </summary>
        public long? ParentId { get; set; }

        /// <summary>
        /// RAM usage before job start on server
        /// </summary>
        public long? MemoryBefore { get; set; }

        /// <summary>
        /// RAM usage after job end on server
        /// </summary>
        public long? MemoryAfter { get; set; }

        /// <summary>
        /// Obsolete with error set to true, so any call written in code fails to build;
        /// reflection-based creation can still use it and leaves every property at its default.
        /// </summary>
        [Obsolete("Only for reflection. Do not use.", true)]
        public JobManagementEvent()
        {
        }

        /// <summary>
        /// The other component constructors chain into this one; Action is nullable so a caller may
        /// report a job without an action.
        /// </summary>
        public JobManagementEvent(string serverName, IProcessor component, long jobId, string jobName, JobManagementAction? action) 
            : base(serverName, component)
        {
            JobId = jobId;
            JobName = jobName;
            Action = action;
        }

        /// <summary>
        /// Uses the current TenantContext.TenantName as the server name and no component; only
        /// JobId and Description are set, so JobName, Action and Path stay null.
        /// </summary>
        public JobManagementEvent(long jobId, string description) : base(TenantContext.TenantName, null)
        {
            JobId = jobId;
            Description = description;
        }

        /// <summary>
        /// Beyond id, name and action, a scheduled job contributes only its resolved UNC path;
        /// timing, user and status stay null.
        /// </summary>
        public JobManagementEvent(string serverName, IProcessor component, IScheduledJob job, JobManagementAction action)
            : this (serverName, component, job.Id, job.Name, action)
        {
            Path = job.FilePathResolved.UncPath;
        }

        /// <summary>
        /// Copies the queued job's path, queue time, user, priority, parent, transfer job type and
        /// preview flag; Status and Ended stay null.
        /// </summary>
        public JobManagementEvent(string serverName, IProcessor component, Job job, JobManagementAction? action)
            : this (serverName, component, job.Id, job.Name, action)
        {
            Path = job.FilePathResolved.UncPath;
            QueuedTime = job.QueuedTime;
            Path = job.FilePathResolved.UncPath;
            UserInfo = job.UserInfo;
            Priority = job.JobPriority;
            ParentId = job.ParentId;
            JobType = job.TransferJobType;
            IsPreview = job.IsPreview;
            Started = job.QueuedTime;
        }

        /// <summary>
        /// Takes timings, user and error from the process's MonitoringInfo and the status directly
        /// from the process; Path, JobType and Priority stay null.
        /// </summary>
        public JobManagementEvent(string serverName, IProcessor component, IProcess process, JobManagementAction? action) : this(serverName, component, process.Id, process.Name, action)
        {
            UserInfo = process.MonitoringInfo.UserInfo;
            QueuedTime = process.MonitoringInfo.QueuedTime;
            Started = process.MonitoringInfo.StartTime;
            Ended = process.MonitoringInfo.EndTime;
            Status = process.Status;
            ErrorInfo = process.MonitoringInfo.ErrorInfo;
            ParentId = process.ParentId;
        }

        /// <summary>
        /// Item order is fixed: base items first, then these in the order listed; settable
        /// properties are read at call time, so values assigned after construction appear here.
        /// </summary>
        public override IEnumerable<(string Name, string Value)> GetEventDataItems() => base.GetEventDataItems().Concat(new[]
        {
            Item(JobId, nameof(JobId)),
            Item(JobName, nameof(JobName)),
            Item(Action, nameof(Action)),
            Item(Path,nameof(Path)),
            Item(Started,nameof(Started)),
            Item(QueuedTime,nameof(QueuedTime)),
            Item(Ended,nameof(Ended)),
            Item(MessageId,nameof(MessageId)),
            Item(Description,nameof(Description)),
            Item(UserInfo,nameof(UserInfo)),
            Item(Status, nameof(Status)),
            Item(ErrorInfo, nameof(ErrorInfo)),
            Item(JobType, nameof(JobType)),
            Item(Priority, nameof(Priority)),
            Item(IsPreview, nameof(IsPreview)),
            Item(ParentId, nameof(ParentId)),
            Item(MemoryBefore, nameof(MemoryBefore)),
            Item(MemoryAfter, nameof(MemoryAfter))
        });
    }
}
