/*
 * Scheduler that adds continuous scheduling on top of ServerComponentScheduler. It creates and
 * starts a ContinuousScheduleManager bound to itself, then forwards the host's job-status events
 * and continuous schedule rows to it. It starts the manager again in OnStart and disposes it with
 * the scheduler.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Selmerel.Scheduler;

namespace Selmerel.Transfer
{
    public class ServerComponentJobScheduler<T> : ServerComponentScheduler<T>
        where T:ScheduledJob
    {
        private readonly ContinuousScheduleManager<T> Continuous;

        public ServerComponentJobScheduler(IServerComponentHost host, ScheduledJobPersister<T> jobPersister, IScheduleLogPersister logPersister) : base(host, jobPersister, logPersister)
        {
            host.JobStatusChanged += Host_JobStatusChanged;

            // Passing this lets the manager's job collection start jobs through this scheduler's
            // RunScheduledTask.
            Continuous = new ContinuousScheduleManager<T>(this, host);
            Continuous.Start();
        }

        private void Host_JobStatusChanged(object sender, JobStatusEventArgs e)
        {
            Continuous.ManageContinuousProcess(e);
        }

        protected override void OnStart()
        {
            base.OnStart();
            Continuous.Start();
        }

        public override void ProcessContinuousScheduleItem(IDataReader reader, IDbConnection connection, IDbTransaction transaction)
        {
            Continuous.ProcessContinuousScheduleItems(reader, connection, transaction);
        }

        protected override void Dispose(bool disposing)
        {
            {
                // The manager is disposed only on explicit disposal, before the base class
                // releases its own resources.
                if (disposing)
                {
                    Continuous?.Dispose();
                }

                base.Dispose(disposing);
            }
        }
    }
}
