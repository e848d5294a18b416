/*
 * Passes each raised event to every listening subscriber and then queues it on the event writer.
 * Subscribers are keyed by name. For each pair of subscriber type and event type, a delegate that
 * calls the subscriber's EventRaised method is compiled once and cached statically, so later
 * raises skip reflection. Disposing the manager disposes the writer it was given, including the
 * shared one from TempFileEventWriter.GetInstance.
 */
using System;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Events;

namespace Selmerel.DataTransfer.Events
{
    public class EventManager : IEventManager, IDisposable, IAsyncDisposable
    {
        readonly ConcurrentDictionary<string, IEventSubscriber> _subscribers;

        public IEventWriter EventWriter { get; }

        public EventManager(IEventWriter eventConsumer)
        {
            _subscribers = new ConcurrentDictionary<string, IEventSubscriber>();
            EventWriter = eventConsumer;
        }

        public EventManager() : this(TempFileEventWriter.GetInstance())
        { }

        private static readonly ConcurrentDictionary<(Type, Type), Action<object, BaseEvent>> _handlerCache = [];
        private static readonly ConcurrentDictionary<(Type, Type), MethodInfo> _methodCache = [];

        public void RaiseEvent(BaseEvent @event)
        {
            // If we are writing an event, we don't want to run application level event processing until the write is complete
            if (EventWriter.IsWritingEvent.Value)
                return;

            var evtType = @event.GetType();
            foreach (var (_, value) in _subscribers)
            {
                var subType = value.GetType();
                if (!value.IsListening) continue;

                // Resolution happens outside the try. A subscriber type with no usable EventRaised
                // overload therefore makes RaiseEvent throw, and the event is not queued.
                var invoker = ResolveInvoker(subType, evtType);
                // Handler exceptions are swallowed, so one failing subscriber does not stop the
                // others or the queueing below.
                try
                {
                    invoker(value, @event);
                }
                catch
                {
                    // ignored
                }
            }

            // Queued after the listening subscribers have run, even when none was listening. An
            // event raised during a write returns earlier and is neither dispatched nor queued.
            EventWriter.AddToQueue(@event);
        }

        public void AddSubscriber(IEventSubscriber subscriber)
        {
            // TryAdd keeps the first subscriber under a name and silently ignores later ones with
            // the same name.
            _subscribers.TryAdd(subscriber.Name, subscriber);
        }

        public void RemoveSubscriber(IEventSubscriber subscriber)
        {
            _subscribers.TryRemove(subscriber.Name, out _);
        }

        private static void InvokeEventHandler(object subscriber, MethodBase methodInfo, BaseEvent @event)
        {
            methodInfo.Invoke(subscriber, [@event]);
        }

        private static Action<object, BaseEvent> ResolveInvoker(Type subType, Type evtType)
        {
            var key = (subType, evtType);

            if (_handlerCache.TryGetValue(key, out var cachedInvoker))
                return cachedInvoker;

            // Prefers an overload taking the exact event type and falls back to one taking
            // BaseEvent. For a ProcessorEvent, EventRaised(ProcessorEvent) wins over
            // EventRaised(BaseEvent).
            var method = subType.GetMethod("EventRaised", [evtType])
                         ?? subType.GetMethod("EventRaised", [typeof(BaseEvent)])
                         ?? throw new InvalidOperationException($"No handler for {evtType} in {subType}");

            var instanceParam = Expression.Parameter(typeof(object), "t");
            var eventParam = Expression.Parameter(typeof(BaseEvent), "e");

            // Builds (t, e) => ((SubType)t).EventRaised((ParamType)e), so a single delegate
            // signature serves every pair.
            var call = Expression.Call(
                Expression.Convert(instanceParam, subType),
                method,
                Expression.Convert(eventParam, method.GetParameters()[0].ParameterType)
            );

            var lambda = Expression.Lambda<Action<object, BaseEvent>>(call, instanceParam, eventParam).Compile();

            // If two threads resolve the same pair at once, both compile a delegate. TryAdd stores
            // the first one, and each caller still returns its own.
            _handlerCache.TryAdd(key, lambda);
            return lambda;
        }

        void IDisposable.Dispose() => EventWriter.Dispose();

        async ValueTask IAsyncDisposable.DisposeAsync() => await EventWriter.DisposeAsync();
    }
}
