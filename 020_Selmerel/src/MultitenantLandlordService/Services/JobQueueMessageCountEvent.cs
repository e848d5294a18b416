/*
 * Resource event that carries a queue message count, fixed at construction.
 */
using Selmerel.Events;

namespace MultitenantLandlordService.Services;

public class JobQueueMessageCountEvent(long count) : IntegrationEvent 
{
    public long Count { get; } = count;
    
    public override EventType EventType => EventType.Resource;
}
