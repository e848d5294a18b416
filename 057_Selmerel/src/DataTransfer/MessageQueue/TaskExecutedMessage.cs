/*
 * Queue message with a tenant name, process id and task status; the parameterless constructor uses
 * an empty name and zeros.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.DataTransfer.MessageQueue;

public record TaskExecutedMessage(string TenantName, long processId, JobStatus taskStatus) : IQueueMessage, IHasHostname
{
    public TaskExecutedMessage() : this("",0L, 0)
    {

    }
}
