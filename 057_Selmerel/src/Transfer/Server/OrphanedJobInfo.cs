/*
 * Record types that carry job rows mapped to the JobInfo table by id, worker, status and tenant,
 * plus a list wrapper whose text form joins the entries inside brackets.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public record OrphanedJobInfos(List<OrphanedJobInfo> OrphanedJobs)
{
    public OrphanedJobInfos() : this(new List<OrphanedJobInfo>())
    {
    }

    public override string ToString()
    {
        return "OrphanedJobs = [" + string.Join(", ", OrphanedJobs) + "]";
    }
}

[PersistableTable(TableName = "JobInfo")]
public record OrphanedJobInfo(long Id, string WorkerName, string Status, string TenantName)
{
    public OrphanedJobInfo() : this(0, string.Empty, string.Empty, string.Empty)
    {
    }
}
