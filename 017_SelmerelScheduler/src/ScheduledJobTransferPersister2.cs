/*
 * Persists ScheduledJobTransfer records across the databases in dbInfos, passing true as the base
 * constructor's second argument.
 */
using Selmerel.Oql;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;

namespace Selmerel.Scheduler
{
    public class ScheduledJobTransferPersister2 : MultiTenantDbPersisterWithParams<ScheduledJobTransfer>
    {
        public ScheduledJobTransferPersister2(IReadOnlyList<DatabaseInfo> dbInfos) : base(dbInfos, true)
        {
        }
    }
}
