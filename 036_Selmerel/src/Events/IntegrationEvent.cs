/*
 * Base for integration events: it fixes the category to Integration and defaults verbosity to
 * Debug. It adds an optional user name and source object name, which the copy constructor carries
 * over and GetEventDataItems appends after the base items, source object first.
 */
using Selmerel.Core;

namespace Selmerel.Events;

/// <summary>
/// Base type for integration events.
/// </summary>
public abstract class IntegrationEvent : BaseEvent
{
    [PersistableColumnIgnore]
    public override EventCategory EventCategory => EventCategory.Integration;
    
    [PersistableColumnIgnore]
    public string? UserName { get; init; }
    
    [PersistableColumnIgnore]
    public string? SourceObjectName { get; init; }
    
    [PersistableColumnIgnore]
    public override EventVerbosity Verbosity { get; set; } = EventVerbosity.Debug;

    protected IntegrationEvent()
    {
        // Allows automatic mapping
    }

    protected IntegrationEvent(IntegrationEvent baseEvent) : base(baseEvent)
    {
        UserName = baseEvent.UserName;
        SourceObjectName = baseEvent.SourceObjectName;
    }

    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(SourceObjectName),
            Item(UserName)
        ]);
    }
}
