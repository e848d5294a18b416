/*
 * Trace writer that stores nothing itself. It hands each prepared item to the host's job trace
 * writer and drops it when the host or that writer is null.
 */
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Server;

public class TraceWriterRepository : TraceWriterDb
{
    public TraceWriterRepository(Job job) : base(job)
    {
    }

    protected override void WriteItem(TraceItem item)
    {
        Job.Host?.JobTraceWriter?.Write(item);
    }
    
    /// <summary>
    /// Trace item persister that marks itself as a repository persister.
    /// </summary>
    public class JobTraceWriter2 : DbPersisterWithParams<TraceItem>
    {
        public JobTraceWriter2(DatabaseInfo dbInfo) : base(dbInfo, false, false, true)
        {
            IsRepository = true;
        }
    }


}
