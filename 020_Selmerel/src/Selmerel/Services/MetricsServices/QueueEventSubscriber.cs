/*
 * Sends queue metrics events to the shared insight service. The switch sends
 * QueueOldestMessageAgeEvent and JobQueueMessageCountEvent to HandleQueueEvent, which the insight
 * service overloads by event type. All other events fall through the switch with no effect.
 */
using Selmerel.DataContracts.Events.EventManager;
using Selmerel.Events;
using MultitenantLandlordService.Services;

namespace Selmerel.Services.MetricsServices;

public class QueueEventSubscriber : BaseEventSubscriber
{
    public override string Name => "QueueEventSubscriber";
    public override bool IsListening { get; protected set; } = true;

    private readonly CommonApplicationInsightService _insightService;

    public QueueEventSubscriber(CommonApplicationInsightService insightService)
    {
        _insightService = insightService;
    }

    public override void EventRaised(BaseEvent @event)
    {
        switch (@event)
        {
            // Each case binds its own typed variable, so the call resolves to the overload for
            // that event type even though both cases share the name queueEvent.
            case QueueOldestMessageAgeEvent queueEvent:
                _insightService.HandleQueueEvent(queueEvent);
                break;
            case JobQueueMessageCountEvent queueEvent:
                _insightService.HandleQueueEvent(queueEvent);
                break;
        }
    }
}
