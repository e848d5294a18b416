/*
 * Sends job management events to the shared insight service. EventRaised handles only
 * JobManagementEvent instances and ignores every other event type, and the subscriber reports
 * itself as listening from construction.
 */
using Selmerel.DataContracts.Events.EventManager;
using Selmerel.Events;
using Selmerel.Events.ServerEvents;

namespace Selmerel.Services.MetricsServices;

public class JobManagementEventSubscriber : BaseEventSubscriber
{
    public override string Name => "JobManagementEventSubscriber";
    public override bool IsListening { get; protected set; } = true;
    private readonly CommonApplicationInsightService _insightService;

    public JobManagementEventSubscriber(CommonApplicationInsightService insightService)
    {
        _insightService = insightService;
    }

    public override void EventRaised(BaseEvent @event)
    {
        // The type pattern both filters and casts, so a null or unrelated event never reaches the
        // insight service.
        if (@event is JobManagementEvent jobManagementEvent) _insightService.HandleJobManagementEvent(jobManagementEvent);
    }
}
