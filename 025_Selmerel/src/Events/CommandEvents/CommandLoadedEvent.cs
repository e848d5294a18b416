using Selmerel.Core;

namespace Selmerel.Events.CommandEvents;
public class CommandLoadedEvent : CommandEvent, ITimedEvent
{
    public override EventType EventType => EventType.Command;
    /// <summary>
    /// Unlike the fixed Verbosity on DocumentCreatedEvent, this one can be changed per instance. It
    /// starts at Critical.
    /// </summary>
    public override EventVerbosity Verbosity { get; set; } = EventVerbosity.Critical;

    public DateTime? Started { get; init; }
    public DateTime? Ended { get; init; }
    /// <summary>
    /// Null until both Started and Ended are set.
    /// </summary>
    public TimeSpan? Elapsed => Ended - Started;
    
    public CommandLoadedEvent(ICommand command)
        : base(command)
    {
    }

    [Obsolete("Only for reflection. Do not use.", error: true)]
    public CommandLoadedEvent() { }

    public override IEnumerable<(string Name, string Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat(new[]
        {
            Item(Elapsed, nameof(Elapsed)),
        });
    }
}
