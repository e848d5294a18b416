/*
 * Runs a child workflow in this process through a WorkflowEngine and passes the engine's events on
 * as the task's own completed, terminated and error signals. StartTask builds the job through
 * RunflowJobCreator, gets an engine from ProcessCacheManager, registers this runner as its
 * listener and starts it. Most engine events, and the task's close and terminate hooks, end in
 * ReturnToCache. MonitoringInfo is the shared record: SetErrorInfoAndStatus writes it from engine
 * events, and UpdateMonitoringInfo copies it into TaskMonitoringInfo.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Workflow
{
    internal class WorkflowEngineRunner : TaskProcessorBase, IEngineListener
    {
        private WorkflowRuntimeContext _context;
        private WorkflowItemDataStartWorkflowJobBase _data;
        private WorkflowEngine _engine;
        /// <summary>
        /// Written by the engine callbacks; UpdateMonitoringInfo reads it only through a clone.
        /// </summary>
        private JobMonitoringInfo MonitoringInfo;
        /// <summary>
        /// Kept after StartTask so OnTerminate can cancel it and ReturnToCache can return it
        /// together with the engine.
        /// </summary>
        private Server.Job job;

        /// <summary>
        /// Works only when Context is a WorkflowRuntimeContext; otherwise the cast throws.
        /// </summary>
        private WorkItem workItem => ((WorkflowRuntimeContext)Context).WorkItem;

        public WorkflowEngineRunner(WorkflowRuntimeContext context, WorkflowItemDataStartWorkflowJobBase data)
            : base(context, data.Name)
        {
            _context = context;
            _data = data;
        }

        protected override void StartTask()
        {
            job = RunflowJobCreator.CreateJob(Context, _data);

            // The child job takes the workflow job's id, and its name comes from the work item.
            job.Id = Context.Job.Id;
            MonitoringInfo = new JobMonitoringInfo
            {
                JobOptions = job.JobOptions,
                Host = _context.Host,
                IsPushdown = job.JobOptions.PushdownOption != PushdownOption.None,
                Id = job.Id,
                TraceWriter = job.TraceWriter,
                Name = workItem.Name
            };
            job.Name = MonitoringInfo.Name;

            // The job's trace writer becomes the trace writer of this task and of the engine, so
            // all three trace to the same place.
            MonitoringInfo.TraceWriter = TraceWriter = job.TraceWriter;
            _engine = ProcessCacheManager.GetWorkflowEngine(job, MonitoringInfo, _context.Host);
            _engine.TraceWriter = job.TraceWriter;

            // Delegates are attached before Initialize so events raised during initialization
            // reach this runner.
            WorkflowEngineHelper.AttachDelegates(_engine, this);
            _engine.Initialize();
            // Marked Running before Start so that OnEngineCompleted can tell a job still running
            // from one an error has already ended.
            MonitoringInfo.Status = JobStatus.Running;
            _engine.Start();
        }

        protected override void OnClose()
        {
            _engine?.Close();
            ReturnToCache();
            base.OnClose();
        }

        public override void UpdateMonitoringInfo(bool forceUpdate = false)
        {
            base.UpdateMonitoringInfo(forceUpdate);

            // MonitoringInfo is null until StartTask has run, so calling this earlier throws.
            var monitoringInfo = (JobMonitoringInfo)MonitoringInfo.Clone();

            TaskMonitoringInfo = new TaskMonitoringInfo
            {
                Name = monitoringInfo.Name,
                Id = monitoringInfo.Id,
                StartTime = monitoringInfo.StartTime,
                EndTime = monitoringInfo.EndTime,
                Status = monitoringInfo.Status,
                ErrorInfo = monitoringInfo.ErrorInfo
            };
        }

        protected override void OnTerminate()
        {
            try
            {
                // Cancels the token before the engine is terminated; with throwOnFirstException
                // false, Cancel runs every registered callback and then throws any failures
                // together as one AggregateException.
                job.CancellationTokenSource.Cancel(throwOnFirstException: false);
                _engine?.Terminate();
                ReturnToCache();
            }
            finally
            {
                // Runs even if cancelling or terminating throws.
                base.OnTerminate();
            }
        }

        /// <summary>
        /// Runs from Close, Terminate and engine events. It closes and disposes the engine on the
        /// first call and clears _engine, so later calls do nothing.
        /// </summary>
        private void ReturnToCache()
        {
            lock (this)
            {
                if (_engine == null)
                {
                    return;
                }

                WorkflowEngineHelper.DetachDelegates(_engine, this);
                _engine.Close();
                _engine.Dispose();

                ProcessCacheManager.Return(_engine, job);
                _engine = null;
            }
        }

        public void OnEngineTerminated(object sender, UnhandledErrorEventArgs e)
        {
            // The status is recorded while _engine is still set, since SetErrorInfoAndStatus does
            // nothing after ReturnToCache.
            SetErrorInfoAndStatus(e.ErrorInfo);
            // Terminate runs before RaiseTerminated, which calls ReturnToCache through
            // OnTerminate. The call here then does nothing.
            Terminate();
            RaiseTerminated(e.ErrorInfo);
            ReturnToCache();
        }

        public void OnEngineEnded(object sender, FlowEngineEventArgs args)
        {
            // Records the engine's final status, or the error, before completion is raised and the
            // engine is released.
            SetErrorInfoAndStatus(args.ErrorInfo);
            RaiseCompleted();
            ReturnToCache();
        }

        public void OnEngineJobTerminating(object sender, FlowEngineEventArgs args)
        {
        }

        public void OnEngineVerificationFailed(object sender, FlowEngineEventArgs args)
        {
            SetErrorInfoAndStatus(args.ErrorInfo);
            RaiseTerminated(args.ErrorInfo);
            ReturnToCache();
        }

        public void OnEngineUnhandledException(object sender, UnhandledErrorEventArgs args)
        {
            // Records the error and passes the event on; unlike the other handlers, this one keeps
            // the engine.
            SetErrorInfoAndStatus(args.ErrorInfo);
            RaiseUnhandledException(args);
        }

        public void OnEngineCompleted(object sender, EventArgs aregs)
        {
            // Only a status still at Running becomes Completed; an error status already set by
            // SetErrorInfoAndStatus is left unchanged.
            if (MonitoringInfo.Status.IsRunning())
            {
                MonitoringInfo.Status = JobStatus.Completed;
            }
            
            RaiseCompleted();
        }
        
        /// <summary>
        /// With no error, the engine's own status is copied; with an error, the status is set to
        /// TerminatedDueToError whatever the engine reports. After the engine is returned, nothing
        /// is written.
        /// </summary>
        private void SetErrorInfoAndStatus(ErrorInfo errorInfo)
        {
            if (_engine == null)
            {
                return;
            }
            
            if (errorInfo == null)
            {
                MonitoringInfo.Status = _engine.MonitoringInfo.Status;
            }
            else
            {
                MonitoringInfo.ErrorInfo = errorInfo;
                MonitoringInfo.Status = JobStatus.TerminatedDueToError;
            }
        }
    }
}
