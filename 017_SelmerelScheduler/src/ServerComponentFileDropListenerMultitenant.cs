/*
 * Acts as a file-drop listener that reports its component type as FileDropListenerMultitenant.
 * ShouldPulse returns false and Pulse has an empty body, so any pulse request does nothing.
 */
using Selmerel.Core;
using Selmerel.Events.ErrorEvents;
using Selmerel.Events;

namespace Selmerel.Scheduler
{
    public class ServerComponentFileDropListenerMultitenant<T> : ServerComponentFileDropListener<T> where T : ScheduledJob
    {
        public ServerComponentFileDropListenerMultitenant(IServerComponentHost host, ScheduledJobPersister<T> jobPersister, IScheduleLogPersister logPersister)
            : base(host, jobPersister, logPersister)
        {
        }

        protected override bool ShouldPulse => false;

        protected override ServerComponentTypes ComponentType => ServerComponentTypes.FileDropListenerMultitenant;

        protected override void Pulse()
        {
        }
    }
}
