/*
 * Database persister for TraceSession records, built from the host's DbInfo, that adds nothing to
 * the base persister.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
    public class TraceSessionPersister : DbPersisterWithParams<TraceSession>
    {
        public TraceSessionPersister(IServerComponentHost host) : base(host.DbInfo, false, false, true)
        {
        }
    }
}
