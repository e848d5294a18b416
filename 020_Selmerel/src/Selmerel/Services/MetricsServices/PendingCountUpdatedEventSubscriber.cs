/*
 * Passes pending-count updates to the shared insight service. EventRaised acts only on
 * PendingCountUpdatedEvent and ignores other events, and the service instance arrives through the
 * constructor.
 */
using Selmerel.DataContracts.Events.EventManager;
using Selmerel.Events;
using Selmerel.Events.ServerEvents;

namespace Selmerel.Services.MetricsServices;

public class PendingCountUpdatedEventSubscriber : BaseEventSubscriber
{
    public override string Name => "PendingCountUpdatedEventSubscriber";
    public override bool IsListening { get; protected set; } = true;

    private readonly CommonApplicationInsightService _insightService;


    public PendingCountUpdatedEventSubscriber(CommonApplicationInsightService insightService)
    {
        _insightService = insightService;
    }

    public override void EventRaised(BaseEvent @event)
    {
        // Only this exact event type, or a subclass of it, passes the pattern. Anything else,
        // including null, is dropped without effect.
        if (@event is PendingCountUpdatedEvent pendingCountUpdated) _insightService.HandlePendingCountUpdatedEvent(pendingCountUpdated);
    }
}
