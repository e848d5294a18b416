/*
 * A subscriber base whose EventRaised ignores every event unless overridden; IsListening is
 * abstract and Name returns null unless overridden.
 */
using System.Collections.Concurrent;
using Selmerel.Events;

namespace Selmerel.DataContracts.Events.EventManager
{
    public abstract class BaseEventSubscriber : IEventSubscriber
    {
        public abstract bool IsListening { get; protected set; }
        public virtual string Name { get; }

        public virtual void EventRaised(BaseEvent @event)
        {
        }
    }
}
