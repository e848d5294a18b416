/*
 * Passes record-count events to the shared insight service. The constructor receives the service,
 * and EventRaised forwards only RecordsCountEvent instances, ignoring every other event the
 * subscriber gets.
 */
using Selmerel.DataContracts.Events.EventManager;
using Selmerel.Events;
using Selmerel.Events.ServerEvents;
using Selmerel.Services.MetricsServices;

namespace Selmerel.Services.MetricsServices;

public class RecordsCountEventSubscriber : BaseEventSubscriber
{
    public override string Name => "RecordsCountEventSubscriber";
    public override bool IsListening { get; protected set; } = true;
    private readonly CommonApplicationInsightService _insightService;

    public RecordsCountEventSubscriber(CommonApplicationInsightService insightService)
    {
        _insightService = insightService;
    }

    public override void EventRaised(BaseEvent @event)
    {
        // The type pattern guards the call, so HandleRecordsCountEvent only ever sees a non-null
        // RecordsCountEvent.
        if (@event is RecordsCountEvent recordscounteven) _insightService.HandleRecordsCountEvent(recordscounteven);
    }
}
