/*
 * A domain event that records a processor's status. The processor name is stored as the aggregate
 * id, and Status is appended to the base event data items. The copy constructor carries over the
 * aggregate and status along with whatever the base copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Events.ProcessorEvents
{
    public class ProcessorEvent : DomainEvent
    {
        /// <summary>
        /// Null when there is no aggregate; throws InvalidCastException if the id is not a string.
        /// </summary>
        public string ProcessorName => (string)Aggregate?.Id;

        public override EventType EventType => EventType.Process;

        public ProcessorStatus Status { get; set; }

        public ProcessorEvent(IProcessor processor, ProcessorStatus status)
        {
            Status = status;
            Aggregate = new AggregateInfo
            {
                Id = processor.Name,
                Type = "Processor"
            };
        }

        public ProcessorEvent(ProcessorEvent processorEvent) : base(processorEvent)
        {
            Aggregate = processorEvent.Aggregate;
            Status = processorEvent.Status;
        }

        public override IEnumerable<(string Name, string Value)> GetEventDataItems()
        {
            return base.GetEventDataItems().Concat([Item(Status, nameof(Status))]);
        }
    }
}
