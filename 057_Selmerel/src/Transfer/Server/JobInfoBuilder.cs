/*
 * Builds a JobInfo snapshot of a process from a copy of its monitoring info. When saving is
 * requested, the process's monitoring info is refreshed before the copy is taken. The full
 * monitoring object is attached only when the process has stopped or saving was requested.
 */
using System;

using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataModel;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer.Server
{
	public class JobInfoBuilder
	{
		public virtual JobInfo BuildJobInfo(IProcess process, bool saveMonitoringInfo)
		{
			if (saveMonitoringInfo)
			{
				// The refresh must come before GetMonitoringInfoCopy so the copy reflects current
				// progress.
				process.UpdateMonitoringInfo();
			}
			var processBase = process as ProcessBase;
			var monitoringInfo = process.GetMonitoringInfoCopy(null) as JobMonitoringInfoBase;

			// A process without a job gets Guid.Empty; JobInfoBulkWriter keys its buffer by this
			// id.
			var transferJobId = process.Job?.JobId ?? Guid.Empty;
			var jobInfo = new JobInfo(monitoringInfo)
			{
				Status = monitoringInfo.Status.GetDescription(),
				Id = process.Id,
				JobSubmissionId = transferJobId,
				ParentId = process.ParentId,
				SessionId = process.SessionId,
				Name = monitoringInfo.Name,
				JobGroup = monitoringInfo.JobGroup ?? process.Job?.JobGroup,
				ServerName = process.ServerName,
				ErrorInfo = monitoringInfo.ErrorInfo,
				NotificationStatus = monitoringInfo.NotificationStatus,
				StartTime = monitoringInfo.StartTime,
				QueuedTime = monitoringInfo.QueuedTime,
				EndTime = monitoringInfo.EndTime,
				ScheduleItemId = monitoringInfo.ScheduledTaskId,
				Description = processBase?.Job?.ScheduleItem?.Name,
				WorkerName = JaldaLinContext.ServiceName
			};


			// While the process is still running and no save was requested, only the summary
			// fields set above are carried.
			if (!monitoringInfo.IsProcessRunning | saveMonitoringInfo)
				jobInfo.MonitoringInfo = monitoringInfo;
			return jobInfo;
		}
	}
}
