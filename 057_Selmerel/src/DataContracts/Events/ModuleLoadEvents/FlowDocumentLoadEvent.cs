using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Utilities;

namespace Selmerel.DataContracts.Events.ModuleLoadEvents;

/// <summary>
/// Records which document was loaded and through which file context type.
/// </summary>
public class FlowDocumentLoadEvent : UsageEvent
{
    public string DocumentPath { get; }
    public string FileContext { get; }

    public override EventType EventType => EventTypes.ModuleLoad;

    public override EventVerbosity Verbosity =>
        EventSource != EventSources.Debug ? EventVerbosities.HighDetail : EventVerbosities.Low;

    [System.Obsolete("Only for reflection. Do not use.", true)]
    public FlowDocumentLoadEvent() { }

    /// <summary>
    /// The source is set to Debug, so Verbosity is Low unless EventSource is later changed.
    /// </summary>
    public FlowDocumentLoadEvent(string documentPath, IFileContext fileContext)
    {
        // Only the type name of the context is kept; a null context gives a null FileContext.
        FileContext = fileContext?.GetType().Name;
        DocumentPath = documentPath;
        EventSource = EventSources.Debug;
    }

    public override IEnumerable<(string name, string val)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(DocumentPath, nameof(DocumentPath)),
            Item(FileContext, nameof(FileContext))
        ]);
    }
}
