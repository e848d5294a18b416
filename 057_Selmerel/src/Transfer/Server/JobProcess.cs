/*
 * Base for a server job process that adds status tracking and monitoring data to the Processor
 * lifecycle. Job must be set and CreateMonitoringInfo called before Id is assigned or OnInitialize
 * runs, because both dereference MonitoringInfo without a null check. OnInitialize moves Status to
 * Initializing and OnStart to Running. OnClose or OnTerminate then picks a final status and raises
 * completion. Monitoring snapshots are clones taken under a lock on the monitoring object.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;
using ProcessTerminationTimer = Selmerel.DataTransfer.Server.ProcessTerminationTimer;

namespace Selmerel.Transfer.Server
{
	public abstract class ProcessBase : Processor, IProcess, ITaskProcessor
	{
		#region Events

		public event EventHandler<EventArgs> Started;
		#endregion Events

		#region Monitoring Info

		public IServerComponentHost Host { get; set; }

		protected TraceWriter _TraceWriter = TraceWriter.Null;

		long _Id;
		Job _Job;
		protected IJobMonitoringInfo _MonitoringInfo;
		JobStatus _Status;

		protected ProcessBase(string processorName)
		{
			Processor = processorName;
		}


		public virtual int RunningSubjobsCount => 0;

		private string Processor { get; }

		public override TraceWriter TraceWriter => _TraceWriter;

		public IJobMonitoringInfo MonitoringInfo
		{
			get => _MonitoringInfo;
			private set
			{
				_MonitoringInfo = value;
			}
		}

		public TraceHelper TraceHelper => MonitoringInfo?.TraceHelper;

		/// <summary>
		/// Setting a job also sets Name to the file name of its resolved UNC path, or to the
		/// localized unknown text when there is no path. Setting null stores null and leaves Name
		/// as it was.
		/// </summary>
		public Job Job
		{
			get { return _Job; }
			protected set
			{
				_Job = value;
				if (value == null)
					return;

				if (value.FilePathResolved != null && !string.IsNullOrEmpty(value.FilePathResolved.UncPath))
					Name = FilePath.GetFileName(value.FilePathResolved.UncPath);
				else
					Name = Localizable.Strings.Unknown;
			}
		}

		public ProcessTerminationTimer TerminationTimer { get; set; }

		public long Id
		{
			get { return _Id; }
			set
			{
				_Id = value;
				MonitoringInfo.Id = value;
			}
		}

		public long ScheduledJobId
		{
			get;
			protected set;
		}

		public string ServerName { get; set; }

		public virtual void UpdateMonitoringInfo(bool forceUpdate = false) { }

		public JobInfoWriterBase JobInfoWriter { get; set; }

        public virtual ITaskMonitoringInfo TaskMonitoringInfo => null;
        #endregion Monitoring Info

        #region Status

        /// <summary>
        /// Assigning the current value does nothing. On a change, OnStatusChanging sees the old and
        /// new values before the field is updated. If MonitoringInfo is null, the setter returns
        /// without raising StatusChanged. Otherwise ErrorInfo is copied only when the monitoring
        /// info has none yet, and then OnStatusChanged fires.
        /// </summary>
        public JobStatus Status
		{
			get { return _Status; }
			set
			{
				var before = _Status;
				if (_Status != value)
				{
					OnStatusChanging(_Status, value);
					_Status = value;

					if (MonitoringInfo == null)
						return;
					if (MonitoringInfo.ErrorInfo == null)
						MonitoringInfo.ErrorInfo = ErrorInfo;
					OnStatusChanged(before, value);
				}
			}
		}
		#endregion Status

		#region Event Handlers

		public event EventHandler<StatusChangeEventArgs> StatusChanged;

		protected virtual void OnStatusChanging(JobStatus before, JobStatus after)
		{
		}

		/// <summary>
		/// Exceptions from StatusChanged subscribers are reported through RaiseUnhandledException
		/// instead of propagating, and the new status is already stored by then.
		/// </summary>
		protected virtual void OnStatusChanged(JobStatus before, JobStatus after)
		{
			try
			{
				StatusChanged?.Invoke(this, new StatusChangeEventArgs { Before = before, After = after });
			}
			catch (Exception ex)
			{
				RaiseUnhandledException(new ErrorInfo(ex));
			}
		}

		#endregion Event Handlers

		#region Processor Overrides
		/// <summary>
		/// Reads JobId, CreateDtTm and JobOptions from Job, so Job must already be set. The
		/// submission id and create time are copied only when the subclass returns a
		/// JobMonitoringInfoBase.
		/// </summary>
		public void CreateMonitoringInfo()
		{
			var monitoringInfo = CreateMonitoringInfoImp();
			if (monitoringInfo is JobMonitoringInfoBase jobMonitoringInfoBase)
			{
				jobMonitoringInfoBase.JobSubmissionId = Job.JobId;
				jobMonitoringInfoBase.CreateDtTm = Job.CreateDtTm;
			}
			monitoringInfo.JobOptions = Job.JobOptions;
			MonitoringInfo = monitoringInfo;

			new JobTracer(this);
		}

		protected override void OnInitialize()
		{
			MonitoringInfo.Id = Id;
			MonitoringInfo.Processor = Processor;
			MonitoringInfo.Name = Name;
			MonitoringInfo.StartTime = DateTime.UtcNow;
            TerminationTimer?.StartTimer();
            // The termination timer starts before the status becomes Initializing, so status
            // handlers see a running timer.
            Status = JobStatus.Initializing;
		}

		protected override void OnStart()
		{
			RaiseProcessStarted();
			Status = JobStatus.Running;
		}

		/// <summary>
		/// EndTime is stamped first. A status that IsJobStatusNotTerminal accepts, such as Running,
		/// becomes Completed, while error, abort, skip and cancel statuses are kept. Completion is
		/// raised after base.OnClose.
		/// </summary>
		protected override void OnClose()
		{
			MonitoringInfo.EndTime = DateTime.UtcNow;

			if (IsJobStatusNotTerminal())
				Status = JobStatus.Completed;

			base.OnClose();

			RaiseCompleted();
		}

		private bool IsJobStatusNotTerminal()
		{
			return !(Status is JobStatus.TerminatedDueToError or JobStatus.AbortedByUser 
				     or JobStatus.Skipped or JobStatus.Cancelling or JobStatus.CancelPending);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				JobInfoWriter?.Dispose();
                TerminationTimer?.Dispose();
            }

			base.Dispose(disposing);
		}

		/// <summary>
		/// Unlike OnClose, every path here that does not return early assigns a status. For
		/// example, a Running job with no error ends as AbortedByUser.
		/// </summary>
		protected override void OnTerminate()
		{
			// Returning early on AbortedByUser keeps EndTime and the completion event from being set
			// and raised a second time.
			if (Status is JobStatus.AbortedByUser)
				return;
			
			MonitoringInfo.EndTime = DateTime.UtcNow;

			// An error wins over everything; a pending cancel ends as Cancelling, and Skipped stays
			// Skipped.
			if (ErrorInfo != null)
				Status = JobStatus.AbortedByUser;
			else
			{
				if (Status is JobStatus.Cancelling or JobStatus.CancelPending)
					Status = JobStatus.Cancelling;
				else if (Status == JobStatus.Skipped)
					Status = JobStatus.Skipped;
				else
					Status = JobStatus.AbortedByUser;
			}

			RaiseCompleted();
		}
		#endregion

		private void RaiseProcessStarted()
		{
			Started?.Invoke(this, EventArgs.Empty);
		}

		protected abstract IJobMonitoringInfo CreateMonitoringInfoImp();

		/// <summary>
		/// Calls UpdateMonitoringInfo before cloning from traceStartIndex under the lock, so the
		/// copy reflects refreshed data.
		/// </summary>
		protected virtual JobMonitoringInfoBase GetMonitoringInfoCopy(int traceStartIndex)
		{
			UpdateMonitoringInfo(false);
			JobMonitoringInfoBase jobMonitoringInfo;
			lock (MonitoringInfo)
			{
				jobMonitoringInfo = (JobMonitoringInfoBase)MonitoringInfo.Clone(traceStartIndex);
			}
			return jobMonitoringInfo;
		}

		/// <summary>
		/// An exception while closing the trace writer is sent to the given host as an error event
		/// with a localized message and is not rethrown.
		/// </summary>
		protected virtual void CloseTraceWriter(IServerComponentHost host)
		{
			try
			{
				TraceWriter?.Close();
			}
			catch (Exception ex)
			{
				var errorInfo = new ErrorInfo(ex)
				{
					Message = string.Format(Localizable.Messages.ErrorClosingTraceWriter_P0.Text, ex.Message)
				};
				host.RaiseErrorEvent(errorInfo);
			}
		}

		/// <summary>
		/// Through IProcess, the monitoring info can be replaced from outside, because this setter
		/// writes the field directly while the public setter is private.
		/// </summary>
		IJobMonitoringInfo IProcess.MonitoringInfo
		{
			get { return _MonitoringInfo; }
			set { _MonitoringInfo = value; }
		}
		
		public long ParentId { get; set; }
		public long SessionId { get; set; }

		/// <summary>
		/// Unlike the protected overload, this skips UpdateMonitoringInfo. A null request or a
		/// missing trace filter starts the copied trace at index 0.
		/// </summary>
		public virtual IJobMonitoringInfo GetMonitoringInfoCopy(MonitoringRequestInfo requestInfo)
		{
			lock (_MonitoringInfo)
			{
				int traceStartIndex = requestInfo?.TraceFilter?.StartAt ?? 0;
				return MonitoringInfo.Clone(traceStartIndex);
			}
		}
	}

	public class StatusChangeEventArgs : EventArgs
	{
		public JobStatus After;
		public JobStatus Before;
	}
}
