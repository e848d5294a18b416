using Selmerel.Events;

namespace MultitenantLandlordService.Services;

public class JobQueueMessageCountEvent(long count) : IntegrationEvent 
{
    public long Count { get; } = count;
    
    /// <summary>
    /// Reported under the shutdown event type, like the other events here.
    /// </summary>
    public override EventType EventType => EventType.SelmerelShutDown;
}
