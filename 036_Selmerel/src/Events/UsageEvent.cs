/*
 * Base for usage events, with category Usage and verbosity Information by default. The source is
 * set to Client, unless the event is copied from another one, in which case that event's source is
 * kept.
 */
namespace Selmerel.Events;

/// <summary>
/// Base type for usage events.
/// </summary>
public abstract class UsageEvent : IntegrationEvent
{
    public override EventCategory EventCategory => EventCategory.Usage;
    public override EventVerbosity Verbosity { get; set; } = EventVerbosity.Information;

    protected UsageEvent() => EventSource = Events.EventSource.Client;

    protected UsageEvent(IntegrationEvent baseEvent)
        : base(baseEvent) => EventSource = baseEvent.EventSource;
}
