/*
 * Usage events, classed as module-load events, that record a link being created in or deleted from
 * a flow document. The abstract base holds the link's id, start, end and type, filled from
 * explicit values, from an IFlowDocumentLink, or from another link event. It appends these four
 * after the base data items. Because the created and deleted classes accept any
 * FlowDocumentLinkEvent, either kind can be built from the other with the same link data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Transfer;

namespace Selmerel.DataContracts.Events.ModuleLoadEvents
{
    public abstract class FlowDocumentLinkEvent : UsageEvent
    {
        public override EventType EventType => EventType.ModuleLoad;
        public string Start { get; set; }
        public string End { get; set; }
        public FlowDocumentLinkType LinkType { get; set; }
        public Guid LinkId { get; set; }

        [Obsolete("Only for reflection. Do not use.", true)]
        public FlowDocumentLinkEvent() { }

        /// <summary>
        /// Neither derived class below forwards to this explicit-value form.
        /// </summary>
        protected FlowDocumentLinkEvent(
            Guid uniqueId,
            string start, 
            string end, 
            FlowDocumentLinkType linkType)
        {
            LinkId = uniqueId;
            Start = start;
            End = end;
            LinkType = linkType;
        }

        /// <summary>
        /// Reads UniqueId, Start, End and LinkType from the link, so a null link throws
        /// NullReferenceException.
        /// </summary>
        protected FlowDocumentLinkEvent(IFlowDocumentLink link)
        {
            LinkId = link.UniqueId;
            Start = link.Start;
            End = link.End;
            LinkType = link.LinkType;
        }

        /// <summary>
        /// It is not recommended to use this constructor directly since this is a
        /// base class, but it can be used when defining a derived type.
        /// </summary>
        /// <param name="linkEvent"></param>
        protected FlowDocumentLinkEvent(FlowDocumentLinkEvent linkEvent)
            : base(linkEvent)
        {
            // Unlike the two constructors above, this one also passes the source event to the base
            // constructor before copying the four link fields.
            LinkId = linkEvent.LinkId;
            Start = linkEvent.Start;
            End = linkEvent.End;
            LinkType = linkEvent.LinkType;
        }

        public override IEnumerable<(string Name, string Value)> GetEventDataItems()
        {
            return base.GetEventDataItems().Concat(
            [
                Item(Start, nameof(Start)),
                Item(End, nameof(End)),
                Item(LinkType, nameof(LinkType)),
                Item(LinkId, nameof(LinkId))
            ]);
        }
    }

    public class FlowDocumentLinkCreatedEvent : FlowDocumentLinkEvent
    {
        [Obsolete("Only for reflection. Do not use.", true)]
        public FlowDocumentLinkCreatedEvent() { }
        public FlowDocumentLinkCreatedEvent(IFlowDocumentLink link) 
            : base(link) { }
        public FlowDocumentLinkCreatedEvent(FlowDocumentLinkEvent linkEvent) 
            : base(linkEvent){}
    }

    public class FlowDocumentLinkDeletedEvent : FlowDocumentLinkEvent
    {
        [Obsolete("Only for reflection. Do not use.", true)]
        public FlowDocumentLinkDeletedEvent() { }
        public FlowDocumentLinkDeletedEvent(IFlowDocumentLink link)
            : base(link) { }
        public FlowDocumentLinkDeletedEvent(FlowDocumentLinkEvent linkEvent)
            : base(linkEvent) { }
    }
}
