/*
 * Runs a workflow job on the server by driving a WorkflowEngine from the process lifecycle.
 * OnInitialize fills the monitoring info, verifies the job, obtains the engine from
 * ProcessCacheManager, attaches this process as its listener and initializes the engine. OnStart,
 * OnClose and OnTerminate then forward to the engine. Engine callbacks come back through the
 * IEngineListener handlers, which close or terminate the process and pass errors upward. Because
 * the engine is assigned in OnInitialize, engine-backed members are null-checked.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer.Server
{
	internal  class WorkflowServerProcess : FlowProcessBase, IEngineListener
	{
		public WorkflowServerProcess(IServerComponentHost host, Job job) : base(host, job, "Workflow Job")
		{
			Job = job;
		}

		WorkflowEngine WorkflowEngine { get; set; }

		WorkflowDocumentBase Document { get; set; }

		public JobStateBase CurrentState
		{
			get { return WorkflowEngine?.CurrentState; }
		}

		public bool WorkflowHasEvents => Document.HasEvents;

		/// <summary>
		/// Reports 0 running subjobs before the engine exists.
		/// </summary>
		public override int RunningSubjobsCount => WorkflowEngine?.RunningJobsCount ?? 0;

		internal WorkflowEngineDiagnosticsInfo BuildDiagnosticsInfo()
		{
			var builder = new WorkflowDiagnosticsBuilder(WorkflowEngine);
			return builder.BuildDiagnosticsInfo();
		}

		protected override IJobMonitoringInfo CreateMonitoringInfoImp()
		{
			var _MonitoringInfo = new JobMonitoringInfo()
			{
				Host = Host,
				ProcessType = Job.TransferJobType.ToString(),
			};

			return _MonitoringInfo;
		}

		protected override JobMonitoringInfoBase GetMonitoringInfoCopy(int traceStartIndex)
		{
			if (WorkflowEngine == null)
			{
				return base.GetMonitoringInfoCopy(traceStartIndex);
			}

			// Once an engine exists, its monitoring copy, taken with a default request, replaces
			// the process-level one.
			return WorkflowEngine.GetMonitoringInfoCopy(new MonitoringRequestInfo());
		}

		public override IJobMonitoringInfo GetMonitoringInfoCopy(MonitoringRequestInfo requestInfo)
		{
			// A null request becomes a summary request for this process and session, so it takes
			// the lightweight path below.
			if (requestInfo == null)
			{
				requestInfo = new MonitoringRequestInfo
				{
					ProcessId = Id,
					SessionId = SessionId,
					ReturnActionLevelInfo = false
				};
			}

			// if requestInfo.ReturnActionLevelInfo is true, get detailed copy.
			if (requestInfo.ReturnActionLevelInfo)
			{
				return base.GetMonitoringInfoCopy(requestInfo);
			}


			// Summary path: JobMonitoringInfo's copy constructor copies the process-level info
			// instead of the base detailed copy.
			var monitoringInfo = new JobMonitoringInfo((JobMonitoringInfo)MonitoringInfo);

			return monitoringInfo;
		}


		public override ITaskMonitoringInfo TaskMonitoringInfo
		{
			get
			{
				// Works on a clone and copies six summary fields into a new TaskMonitoringInfo.
				var monitoringInfo = (JobMonitoringInfo)((JobMonitoringInfo)MonitoringInfo).Clone();

				var taskMonitoringInfo = new TaskMonitoringInfo
				{
					Name = monitoringInfo.Name,
					Id = monitoringInfo.Id,
					StartTime = monitoringInfo.StartTime,
					EndTime = monitoringInfo.EndTime,
					Status = monitoringInfo.Status,
					ErrorInfo = monitoringInfo.ErrorInfo,
				};

				return taskMonitoringInfo;
			}
		}

		protected override void OnStatusChanged(JobStatus before, JobStatus after)
		{
			base.OnStatusChanged(before, after);

			// After the base handles the change, an engine error, when present, is copied onto the
			// process from the engine's monitoring info.
			if (WorkflowEngine?.ErrorInfo != null)
			{
				ErrorInfo = (WorkflowEngine.MonitoringInfo).ErrorInfo;
			}
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			var monitoringInfo = (JobMonitoringInfoBase)MonitoringInfo;

			(monitoringInfo).TraceWriter = _TraceWriter = GetOrCreateTraceWriter();
			(monitoringInfo).Name = Name;
			monitoringInfo.ScheduledTaskId = Job.ScheduledJobId;
			monitoringInfo.ServerName = Environment.MachineName;
			monitoringInfo.QueuedTime = Job.QueuedTime;
			(monitoringInfo).TraceFilePath = Job.TraceFilePath;
			(monitoringInfo).SessionId = Job.SessionId;

			// Verification runs before the engine is obtained. AttachDelegates is called before
			// Initialize, so the handlers below are attached before the engine initializes.
			VerifyJob(Job);

			WorkflowEngine = ProcessCacheManager.GetWorkflowEngine(Job, (JobMonitoringInfo)MonitoringInfo, Host);

			WorkflowEngineHelper.AttachDelegates(WorkflowEngine, this);

			Job.AssignParametersAndContext(WorkflowEngine.Document, this);

			WorkflowEngine.Initialize();
		}

		public override void UpdateMonitoringInfo(bool forceUpdate = false)
		{
			base.UpdateMonitoringInfo(forceUpdate);

			WorkflowEngine?.UpdateMonitoringInfo(forceUpdate);
		}

		protected override void OnStart()
		{
			base.OnStart();

			WorkflowEngine?.Start();
		}

		protected override void OnClose()
		{
			// The engine is closed before the base process closes.
			WorkflowEngine?.Close();

			base.OnClose();
		}

		protected override void OnTerminate()
		{
			try
			{
				// Cancellation is signalled before the engine is asked to terminate.
				// base.OnTerminate runs in finally, so the process terminates even if either call
				// throws.
				JobCancellationTokenSource.Cancel(false);

				WorkflowEngine?.Terminate();
			}
			finally
			{
				base.OnTerminate();
			}
		}

		#region Workflow Engine Event Handlers

		public void OnEngineTerminated(object sender, UnhandledErrorEventArgs e)
		{
			// The engine's error is recorded before Terminate, so it is already set while
			// termination proceeds.
			ErrorInfo = e.ErrorInfo;

			Terminate();
		}

		public void OnEngineEnded(object sender, FlowEngineEventArgs args)
		{
			Close();
		}

		public void OnEngineJobTerminating(object sender, FlowEngineEventArgs args)
		{
		}

		public void OnEngineVerificationFailed(object sender, FlowEngineEventArgs args)
		{
			Terminate();
		}

		public void OnEngineUnhandledException(object sender, UnhandledErrorEventArgs args)
		{
			RaiseUnhandledException(args.ErrorInfo);
		}

		public void OnEngineCompleted(object sender, EventArgs aregs)
		{
			// The process is closed before Completed is raised to its listeners.
			Close();

			RaiseCompleted();
		}

		#endregion
	}
}
