/*
 * Job automation component reported as a ScheduledTaskWatcher; it sets PulseCount to 1 and returns
 * false from ShouldPulse.
 */
using Selmerel.Core;
using Selmerel.Scheduler;

namespace Selmerel.Transfer
{
    public class ServerComponentRealTime<T> : JobAutomationComponentBase<T>
        where T:ScheduledJob
    {
        public ServerComponentRealTime(IServerComponentHost host, ScheduledJobPersister<T> jobPersister, IScheduleLogPersister logPersister)
            : base(host, jobPersister, logPersister)
        {
            PulseCount = 1;
        }

        protected override bool ShouldPulse => false;

        protected override ServerComponentTypes ComponentType => ServerComponentTypes.ScheduledTaskWatcher;
        
        protected override void Pulse()
        {
        }
    }
}
