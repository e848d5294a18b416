/*
 * Carries a free-text description as a server-activity event: the event type is fixed, verbosity
 * is settable, and the event data items are the base items followed by one extra item built from
 * Description.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Events;
using BaseEvent = Selmerel.Events.BaseEvent;

namespace Selmerel.DataContracts.Events
{
	public class DebugLogEvent : IntegrationEvent
	{
		public DebugLogEvent()
		{
		}

		public DebugLogEvent(string description)
		{
			Description = description;
		}

		public override EventType EventType => EventType.ServerActivity;
        public override EventVerbosity Verbosity { get; set; }
        public string Description { get; set; }

		public override IEnumerable<(string Name, string Value)> GetEventDataItems()
		{
			return base.GetEventDataItems().Concat(
				[Item(Description, nameof(Description))]);
		}
	}
}
