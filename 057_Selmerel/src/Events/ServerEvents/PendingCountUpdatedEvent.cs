/*
 * Reports a server's new pending count as a ServerActivity event at Debug verbosity by default,
 * appending the count as a single name/value item after the base items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Events.BaseEvents;

namespace Selmerel.Events.ServerEvents
{
    public class PendingCountUpdatedEvent : ServerEvent
    {
        public override EventType EventType => EventType.ServerActivity;

        public int UpdatedPendingCount { get; init; }

        /// <summary>
        /// Settable, so a caller can raise the level above Debug for a particular update.
        /// </summary>
        public override EventVerbosity Verbosity { get; set; } = EventVerbosity.Debug;

        [Obsolete("Only for reflection. Do not use.", true)]
        public PendingCountUpdatedEvent()
        {
        }

        public PendingCountUpdatedEvent(int updatedPendingCount, string serverName)
            : base(serverName)
        {
            UpdatedPendingCount = updatedPendingCount;
        }

        public override IEnumerable<(string Name, string Value)> GetEventDataItems() =>
            base.GetEventDataItems()
                .Concat(new[]
                {
                    Item(UpdatedPendingCount, nameof(UpdatedPendingCount))
                });
    }
}
