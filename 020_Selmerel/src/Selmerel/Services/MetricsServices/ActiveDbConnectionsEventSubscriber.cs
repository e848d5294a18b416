/*
 * Relays active database connection counts from the event system to the metrics service. The
 * subscriber listens from the start, ignores every event except ActiveDbConnectionsEvent, and
 * passes those events to CommonApplicationInsightService, which sets its active connections gauge.
 */
using Selmerel.DataContracts.Events.EventManager;
using Selmerel.Events;
using Selmerel.Events.ServerEvents;

namespace Selmerel.Services.MetricsServices;

public class ActiveDbConnectionsEventSubscriber : BaseEventSubscriber
{
    private readonly CommonApplicationInsightService _insightService;

    public override bool IsListening { get; protected set; } = true;

    public ActiveDbConnectionsEventSubscriber(CommonApplicationInsightService insightService)
    {
        _insightService = insightService;
    }

    public override void EventRaised(BaseEvent @event)
    {
        // Events of any other type fall through with no effect.
        if (@event is ActiveDbConnectionsEvent recordsCountEvent)
        {
            _insightService.HandleActiveConnectionsCountEvent(recordsCountEvent);
        }
    }

    public override string Name => nameof(ActiveDbConnectionsEventSubscriber);
}
