using Selmerel.Core;
using Selmerel.Audit.Log_Model;
using Selmerel.Events.ErrorEvents;
using Selmerel.Transfer.Common.Constants;
using Selmerel.Transfer.Common.Exceptions;
using Selmerel.Oql.Analysis.ExpressionAnalysis;
using Selmerel.Events;
using Selmerel.Contracts.Interfaces.Scheduler;

namespace Selmerel.Scheduler
{
    /// <summary>
    /// Multitenant listener variant: it has no pulse, so the base timer-driven work is switched
    /// off.
    /// </summary>
    public class ServerComponentFileDropListenerMultitenant<T> : ServerComponentFileDropListener<T> where T : ScheduledJob
    {
        public ServerComponentFileDropListenerMultitenant(IServerComponentHost host, ScheduledJobPersister<T> jobPersister, IScheduleLogPersister logPersister)
            : base(host, jobPersister, logPersister)
        {
        }

        /// <summary>
        /// Together with the empty Pulse, this stops any periodic processing in this component.
        /// </summary>
        protected override bool ShouldPulse => false;

        protected override ServerComponentTypes ComponentType => ServerComponentTypes.ScheduleFileDropListenerMultitenant;

        protected override void Pulse()
        {
        }
    }
}
