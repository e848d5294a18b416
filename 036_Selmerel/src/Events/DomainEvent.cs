namespace Selmerel.Events;

/// <summary>
/// Base type for domain events.
/// </summary>
public abstract class DomainEvent : BaseEvent
{
    /// <summary>
    /// Domain events default to Debug verbosity, so they are queued only when that flag is enabled.
    /// </summary>
    public override EventCategory EventCategory => EventCategory.Domain;
    public AggregateInfo? Aggregate { get; init; }
    public override EventVerbosity Verbosity { get; set; } = EventVerbosity.Debug;

    protected DomainEvent()
    {
        // Allows auto-mapping.
    }

    protected DomainEvent(BaseEvent baseEvent) : base(baseEvent)
    {
    }

    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(Aggregate)
        ]);
    }
}

/// <summary>
/// Id is typed object, so its JSON form depends on the runtime type it holds.
/// </summary>
public class AggregateInfo
{
    public object Id { get; init; }
    public string Type { get; init; }
    
    // Must not be removed. Required for Json Deserialization
    public AggregateInfo()
    {
        
    }
}
