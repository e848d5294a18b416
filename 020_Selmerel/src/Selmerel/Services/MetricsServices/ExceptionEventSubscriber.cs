/*
 * Passes exception events on to the shared insight service, which is injected once through the
 * constructor. IsListening starts true, and EventRaised drops any event that is not an
 * ExceptionEvent.
 */
using Selmerel.DataContracts.Events.EventManager;
using Selmerel.Events;
using Selmerel.Services.MetricsServices;

namespace Selmerel.Services.MetricsServices;

public class ExceptionEventSubscriber : BaseEventSubscriber
{
    public override string Name => "ExceptionEventSubscriber";
    public override bool IsListening { get; protected set; } = true;

    private readonly CommonApplicationInsightService _insightService;

    public ExceptionEventSubscriber(CommonApplicationInsightService insightService)
    {
        _insightService = insightService;
    }

    public override void EventRaised(BaseEvent @event)
    {
        // The pattern match also casts the event, so HandleExceptionEvent gets the typed event. A
        // null event fails the `is` test and is ignored.
        if (@event is ExceptionEvent exceptionEvent)
            _insightService.HandleExceptionEvent(exceptionEvent);
    }
}
