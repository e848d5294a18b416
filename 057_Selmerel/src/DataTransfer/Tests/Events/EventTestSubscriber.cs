/*
 * Counts the events delivered to it and fails the current test if a delivered event is null; it
 * starts out listening.
 */
using Selmerel.DataContracts.Events.EventManager;
using Selmerel.Events;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.DataTransfer.Tests.Events
{
    class EventTestSubscriber : BaseEventSubscriber
    {
        public override string Name => nameof(EventTestSubscriber);

        public override bool IsListening { get; protected set; } = true;

        public int NumberOfEventsToExpect;

        public override void EventRaised(BaseEvent @event)
        {
            Assert.IsNotNull(@event);
            // Goes up by one for each event received.
            NumberOfEventsToExpect++;
        }
    }
}
