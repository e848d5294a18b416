/*
 * Base for server components that automate scheduled jobs. It holds the job and log persisters and
 * a stop flag, and asks the host to act on a job through RaiseManageJobEvent, which returns the
 * JobId read from the event args. Once Stop has been called, no further job events go to the host.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Scheduler
{
    public abstract class JobAutomationComponentBase<T> : ServerComponentBase
        where T : ScheduledJob
    {
        protected JobAutomationComponentBase(IServerComponentHost host, ScheduledJobPersister<T> jobPersister, IScheduleLogPersister logPersister) : base(host, null)
        {
            ItemPersister = jobPersister;
            LogPersister = logPersister;
        }
        public ScheduledJobPersister<T> ItemPersister { get; }

        public IScheduleLogPersister LogPersister { get; }
        protected bool StopRequested { get; private set; }
        public override void Stop()
        {
            StopRequested = true;
        }
        protected long RaiseManageJobEvent(IScheduledJob job, JobManagementAction action=JobManagementAction.None)
        {
            // After Stop, returns 0 without calling the host, so callers get 0 in place of a job
            // id.
            if (StopRequested)
                return 0;
            var args = new JobManagementEventArgs
            {
                Job = job,
                Action = action,
            };
            Host.RaiseJobEvent(args);
            // JobId is read after the host call returns, so any value set on the args during
            // RaiseJobEvent is what the caller receives.
            return args.JobId;
        }
    }
}
