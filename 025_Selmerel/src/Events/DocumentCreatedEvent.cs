/*
 * Reports the creation of a document window as a module-load event named after the window type,
 * marked as client-sourced, with an optional duration appended to its data.
 */
using System.Reflection;

namespace Selmerel.Events;
public class DocumentCreatedEvent : InternalModuleLoadEvent, ITimedEvent
{
    public DateTime? Started { get; init; }
    public DateTime? Ended { get; init; }
    /// <summary>
    /// Null unless both Started and Ended are set; Ended two seconds after Started gives 00:00:02.
    /// </summary>
    public TimeSpan? Elapsed =>  Ended - Started;
    public override EventVerbosity Verbosity => EventVerbosity.Debug;

    [Obsolete("Only for reflection. Do not use.", error: true)]
    public DocumentCreatedEvent() { }

    public DocumentCreatedEvent(string loadedFrom, MemberInfo documentWindowType)
        : base(moduleName: documentWindowType.Name, loadedFrom: loadedFrom)
    {
        EventSource = Selmerel.Events.EventSource.Client;
    }

    public override IEnumerable<(string Name, string Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat(new[]
        {
            Item(Elapsed, nameof(Elapsed)),
        });
    }
}
