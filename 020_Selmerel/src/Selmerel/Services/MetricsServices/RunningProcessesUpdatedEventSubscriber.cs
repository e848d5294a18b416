/*
 * Passes updates about running processes to the shared insight service. EventRaised switches on
 * the runtime event type, and only RunningProcessesUpdatedEvent reaches
 * HandleRunningProcessUpdatedEvent. Other types match no case and are ignored.
 */
using Selmerel.DataContracts.Events.EventManager;
using Selmerel.Events;
using Selmerel.Events.ServerEvents;

namespace Selmerel.Services.MetricsServices;

public class RunningProcessesUpdatedEventSubscriber : BaseEventSubscriber
{
    public override string Name => "RunningProcessesUpdatedEventSubscriber";
    public override bool IsListening { get; protected set; } = true;

    private readonly CommonApplicationInsightService _insightService;

    public RunningProcessesUpdatedEventSubscriber(CommonApplicationInsightService insightService)
    {
        _insightService = insightService;
    }

    public override void EventRaised(BaseEvent @event)
    {
        switch (@event)
        {
            // This is the only case, so adding support for another event type means adding a case
            // here.
            case RunningProcessesUpdatedEvent runningProcessUpdated:
                _insightService.HandleRunningProcessUpdatedEvent(runningProcessUpdated);
                break;
        }
    }
}
