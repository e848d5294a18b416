/*
 * Module-load usage event that records a flow document's path and the runtime type name of its
 * file context.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Events;

namespace Selmerel.DataContracts.Events.ModuleLoadEvents;

public class FlowDocumentLoadEvent : UsageEvent
{
    public string DocumentPath { get; }
    public string FileContext { get; }

    public override EventType EventType => EventType.ModuleLoad;

    /// <summary>
    /// A Debug event source gives Critical and any other source gives Debug. The two-argument
    /// constructor sets the source to Debug, so its events report Critical.
    /// </summary>
    public override EventVerbosity Verbosity =>
        EventSource != Selmerel.Events.EventSource.Debug ? EventVerbosity.Debug : EventVerbosity.Critical;

    [System.Obsolete("Only for reflection. Do not use.", true)]
    public FlowDocumentLoadEvent() { }

    public FlowDocumentLoadEvent(string documentPath, IFileContext fileContext)
    {
        // A null context leaves FileContext null.
        FileContext = fileContext?.GetType().Name;
        DocumentPath = documentPath;
        EventSource = Selmerel.Events.EventSource.Debug;
    }

    public override IEnumerable<(string Name, string Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(DocumentPath, nameof(DocumentPath)),
            Item(FileContext, nameof(FileContext))
        ]);
    }
}
