/*
 * Runs a workflow item as a separate job on the transfer server and follows it by process id.
 * StartTask creates the job through RunflowJobCreator, starts it through the server proxy and
 * stores the returned id in ProcessId. From then on UpdateMonitoringInfo polls short status while
 * the job runs and fetches full monitoring info once it has run. SetJobStatus ends the task when
 * it receives a status for which HasRun is true, and OnTerminate asks the server to stop the job
 * and waits up to a minute for it.
 */
using System;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Workflow
{
    internal abstract class RunJobProcessorBase : TaskProcessorBase, IJobRunner
    {
        /// <summary>
        /// Zero means no job has been started yet; UpdateMonitoringInfo and OnTerminate do nothing
        /// while it is zero.
        /// </summary>
        private long _processId;
        /// <summary>
        /// Set when termination gave up waiting; after that UpdateMonitoringInfo stops polling, so
        /// the TimedOut status is kept.
        /// </summary>
        private bool terminationTimedout;

        protected RunJobProcessorBase(WorkflowRuntimeContext context, WorkflowItemDataStartJobBase data)
            : base(context, data.Name)
        {
            Data = data;
        }

        protected abstract ServerJobType JobType { get; }

        /// <summary>
        /// Every server call goes through the host's proxy, which is read again on each access.
        /// </summary>
        protected ITransferServerProxy _Server => Context.Host.Proxy;

        protected WorkflowItemDataStartJobBase Data { get; set; }

        public long ProcessId
        {
            get => _processId;
            set
            {
                _processId = value;

                // Keeps the monitoring id in step when the id is assigned after monitoring info
                // already exists.
                if (TaskMonitoringInfo != null)
                {
                    TaskMonitoringInfo.Id = value;
                }
            }
        }


        public void SetJobStatus(JobStatus status)
        {
            try
            {
                // Statuses for which HasRun is false are ignored, so the task stays open until a
                // status with HasRun true arrives.
                if (!status.HasRun())
                {
                    return;
                }

                UpdateMonitoringInfo();
                RaiseCompleted();
            }
            catch (Exception ex)
            {
                // Errors from the update or from the completion signal are reported instead of
                // thrown back to the caller.
                RaiseUnhandledException(ex);
            }
        }

        protected override void StartTask()
        {
            try
            {
                CreateAndStartJob();
            }
            catch (Exception ex)
            {
                string message = string.Format(
                    Messages.CouldNotStartJobP2ForActionP0P1.Text,
                    Data.Name,
                    ex.Message,
                    Data.FilePath);
                var transferEx = new TransferException(message, ex, Name);
                // A failed start is reported as an unhandled exception and then completed, so the
                // workflow does not wait on a job that never began.
                RaiseUnhandledException(new ErrorInfo(transferEx));
                RaiseCompleted();
            }
        }

        protected virtual void CreateAndStartJob()
        {
            Server.Job job = RunflowJobCreator.CreateJob(Context, Data);
            // The running workflow's trace file and level are applied to the job, so both trace to
            // the same place.
            job.TraceFilePath = Context.TraceWriter.FilePath;
            job.TraceLevel = Context.TraceWriter.TraceLevel;
            ProcessId = StartJob(job);
        }

        /// <summary>
        /// Override point for how a job is started; the returned id becomes ProcessId.
        /// </summary>
        protected virtual long StartJob(Server.Job job)
        {
            return _Server.StartJob(job);
        }

        public override void UpdateMonitoringInfo(bool forceUpdate = false)
        {
            // There is nothing to poll before a job has started or after termination timed out.
            if (ProcessId == 0 || terminationTimedout)
            {
                return;
            }

            // Once a status with HasRun true is recorded, the info is final and no more server
            // calls are made.
            if (TaskMonitoringInfo != null && TaskMonitoringInfo.Status.HasRun())
            {
                return;
            }

            if (TaskMonitoringInfo == null || TaskMonitoringInfo.Status.IsRunning())
            {
                // Asks for the short info of this single process id; First throws if the server
                // returns none.
                TaskMonitoringInfo = new TaskMonitoringInfo(_Server.GetJobInfosShort(new[] { ProcessId }).First());
            }

            // Reached in the same call that first sees a status with HasRun true, so the full info
            // is fetched once; the next call stops at the check above.
            if (TaskMonitoringInfo.Status.HasRun())
            {
                GetFullMonitoringInfo();
            }
        }

        private void GetFullMonitoringInfo()
        {
            var request = new MonitoringRequestInfo
            {
                ProcessId = ProcessId,
                TraceFilter = new TraceItemFilter
                {
                    StartAt = -1,
                    MaxItems = 0
                },
                UserInfo = Context?.DocumentContext?.UserInfo ?? new UserInfo(true)
            };

            TaskMonitoringInfo = _Server.GetJobMonitoringInfo(request);
        }

        protected override void OnTerminate()
        {
            try
            {
                if (ProcessId == 0)
                {
                    return;
                }

                _Server.TerminateJob(ProcessId, Context?.DocumentContext?.UserInfo ?? new UserInfo(true));
                DateTime lastTick = DateTime.Now;

                // Polls every 100 ms until the job leaves the running state, measuring the
                // 60-second limit from just after the terminate request.
                while (_Server.GetJobStatus(ProcessId).IsRunning())
                {
                    if ((DateTime.Now - lastTick).TotalSeconds > 60)
                    {
                        TraceWriter.WriteJobTrace(TraceEvent.Error,
                                                  string.Format(Messages.JobTerminationTimedOutWaitingForJobIdP0P1ToEnd.Text,
                                                                ProcessId, Name));
                        // After 60 seconds the wait gives up: the timeout is traced, the status
                        // becomes TimedOut, and the flag stops later polls from replacing it.
                        TaskMonitoringInfo.Status = JobStatus.TimedOut;
                        terminationTimedout = true;
                        return;
                    }

                    Thread.Sleep(100);
                }

                // Refreshes monitoring once the job has stopped so the final state is picked up.
                UpdateMonitoringInfo(true);
            }
            catch (Exception ex)
            {
                // Errors while terminating are reported instead of thrown.
                RaiseUnhandledException(new ErrorInfo(ex));
            }
        }
    }
}
