/*
 * Reports a server's updated count of active database connections as a server-activity event, at
 * Debug verbosity by default.
 */
using Selmerel.Events.BaseEvents;

namespace Selmerel.Events.ServerEvents;

public class ActiveDbConnectionsEvent : ServerEvent
{
    public sealed override EventType EventType => EventType.ServerActivity;
    /// <summary>
    /// Init-only, so the count is fixed once the event is created.
    /// </summary>
    public long UpdatedConnectionsCount { get; init; }

    [Obsolete("Only for reflection. Do not use.", true)]
    public ActiveDbConnectionsEvent() { }

    /// <summary>
    /// Through the ServerEvent constructor, the server name also becomes the tenant name.
    /// </summary>
    public ActiveDbConnectionsEvent(long updatedConnectionsCount, string serverName) : base(serverName)
    {
        UpdatedConnectionsCount = updatedConnectionsCount;
    }

    public sealed override EventVerbosity Verbosity { get; set; } = EventVerbosity.Debug;

    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(UpdatedConnectionsCount, nameof(UpdatedConnectionsCount)),
        ]);
    }
}
