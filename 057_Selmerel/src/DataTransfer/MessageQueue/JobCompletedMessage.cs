/*
 * Queue message with a tenant name, job id and job status; the parameterless constructor uses an
 * empty name and zeros.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.DataTransfer.MessageQueue;


public record JobCompletedMessage(string TenantName, long jobId, JobStatus jobStatus) : IQueueMessage, IHasHostname
{
    public JobCompletedMessage() : this("", 0L, 0)
    {

    }
}
