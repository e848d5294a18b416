/*
 * Usage events, classed as module-load events, that report a flow document item map being added or
 * removed. The abstract base carries the map's start, end, link type, value type and transform
 * function name. These are filled from a FlowDocumentItemMap, from a start and end pair, or from
 * another event of the family, and GetEventDataItems appends all five after the base items. The
 * two concrete classes only forward constructors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Transfer;

namespace Selmerel.DataContracts.Events.ModuleLoadEvents;

public abstract class FlowDocumentItemMapEvent : UsageEvent
{
    public override EventType EventType => EventType.ModuleLoad;
    public string Start { get; set; }
    public string End { get; set; }
    public MapType? MapLinkType { get; set; }
    public MapValueType? MapValueType { get; set; }
    public string TransformFunctionName { get; set; }

    /// <summary>
    /// The error-level Obsolete attribute makes any compiled call to this constructor fail, so only
    /// reflection can use it.
    /// </summary>
    [Obsolete("Only for reflection. Do not use.", true)]
    public FlowDocumentItemMapEvent(){}

    public FlowDocumentItemMapEvent(FlowDocumentItemMap map)
    {
        Start = map.Start;
        End = map.End;
        MapLinkType = map.MapLinkType;
        MapValueType = map.MapValueType;
        TransformFunctionName = map.TransformFunctionName;
    }

    /// <summary>
    /// Leaves both map types and the transform name null.
    /// </summary>
    public FlowDocumentItemMapEvent(string start, string end)
    {
        Start = start;
        End = end;
    }

    /// <summary>
    /// The only constructor here that also passes an event to the base constructor; neither derived
    /// class below forwards to it.
    /// </summary>
    public FlowDocumentItemMapEvent(FlowDocumentItemMapEvent baseEvent)
        : base(baseEvent)
    {
        Start = baseEvent.Start;
        End = baseEvent.End;
        MapLinkType = baseEvent.MapLinkType;
        MapValueType = baseEvent.MapValueType;
        TransformFunctionName = baseEvent.TransformFunctionName;
    }

    public override IEnumerable<(string Name, string Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat(
        [
            Item(Start, nameof(Start)),
            Item(End, nameof(End)),
            Item(MapLinkType, nameof(MapLinkType)),
            Item(MapValueType, nameof(MapValueType)),
            Item(TransformFunctionName, nameof(TransformFunctionName))
        ]);
    }
}

public class FlowDocumentItemMapAddedEvent : FlowDocumentItemMapEvent
{
    public FlowDocumentItemMapAddedEvent(string start, string end)
        : base(start, end){}

    public FlowDocumentItemMapAddedEvent(FlowDocumentItemMap map)
        : base(map) {}
}

public class FlowDocumentItemMapRemovedEvent : FlowDocumentItemMapEvent
{
    public FlowDocumentItemMapRemovedEvent(string start, string end)
        : base(start, end) { }

    public FlowDocumentItemMapRemovedEvent(FlowDocumentItemMap map)
        : base(map) { }
}
