/*
 * Queue message with a hostname and a schedule id settable only during initialisation.
 */
using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.Transfer.Server;

public interface IJobMessage : IQueueMessage, IHasHostname
{
    long ScheduleId { get; init; }
}
