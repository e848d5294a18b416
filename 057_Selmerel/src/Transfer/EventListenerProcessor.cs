/*
 * Keeps event payloads for event listeners in memory and describes the listener those payloads
 * belong to. EventListenerInfo wraps a stored EventListener row together with its subscriber, and
 * SaveEvent files each payload under that subscriber's Id. Dequeue later drains the payloads for
 * one subscriber Id as RtEventInfo records. RequestQueueFactory hands out one shared
 * InMemoryRequestQueue for the in-memory type, so whatever one caller saves can be dequeued by any
 * other caller.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer.Server;


namespace Selmerel.Transfer;

public class EventListenerInfo : ActiveProcessorBase<EventListener>
{
    public FlowDocumentItemAction Action { get; set; }

    public IMetaObject Meta { get; set; }

    public IEventProcessor EventProcessor;

    public long DeploymentId { get; set; }

    /// <summary>
    /// Read by the base class to name the table that its status UPDATE command targets.
    /// </summary>
    protected override string TableName
    {
        get { return "EventListener"; }
    }

    public EventSubscriber Subscriber;

    public EventListenerInfo(IServerComponentHost host) : base(host)
    {
    }

    public DateTime? _Saved;

    /// <summary>
    /// Computed once and cached in _Saved as the later of the listener row's and the subscriber's
    /// update times. For example, 10:00 and 10:05 give 10:05. Later edits to either row are not
    /// seen by this instance. Processor and Subscriber must both be set before the first read.
    /// </summary>
    public override DateTime UpdateDtTm
    {
        get
        {
            if (_Saved != null)
                return _Saved.Value;

            var time = Processor.UpdateDtTm;
            time = (time > Subscriber.UpdateDtTm) ? time : Subscriber.UpdateDtTm;
            _Saved = time;
            return time;
        }
    }

    public override void Stop()
    {
    }
}

internal class InMemoryRequestQueue : RequestQueueBase
{
    /// <summary>
    /// One FIFO queue of raw payloads per subscriber Id.
    /// </summary>
    private readonly System.Collections.Concurrent.ConcurrentDictionary<long, RequestQueue> QueueDictionary;

    public InMemoryRequestQueue()
    {
        QueueDictionary = new System.Collections.Concurrent.ConcurrentDictionary<long, RequestQueue>();
    }

    public override RequestQueueType QueueType
    {
        get { return RequestQueueType.InMemory; }
    }

    /// <summary>
    /// Runs lazily: nothing is removed until the caller enumerates, and each step takes one payload
    /// off the queue. If the caller stops the loop early, the remaining payloads stay queued. An
    /// unknown subscriber Id yields an empty sequence.
    /// </summary>
    public override IEnumerable<RtEventInfo> Dequeue(long subscriberId)
    {
        if (QueueDictionary.TryGetValue(subscriberId, out var queue))
        {
            while (queue.TryDequeue(out var eventData))
                yield return new RtEventInfo {Value = eventData, SubscriberId = subscriberId};
        }

        yield break;
    }

    public override void SaveEvent(EventListenerInfo info, byte[] eventData, string CallBackUrl)
    {
        // TryAdd leaves an existing queue in place, so the lookup below finds this subscriber's
        // queue whether it was just created or already held events.
        QueueDictionary.TryAdd(info.Subscriber.Id, new RequestQueue());
        if (QueueDictionary.TryGetValue(info.Subscriber.Id, out var queue))
        {
            queue.Enqueue(eventData);
        }
    }
}

internal class RequestQueue : System.Collections.Concurrent.ConcurrentQueue<byte[]>
{
}

/// <summary>
/// Base class that is used to create the EventQueue where event requests are queued and processed
/// </summary>
internal abstract class RequestQueueBase : IRequestQueue
{
    public abstract RequestQueueType QueueType { get; }

    public abstract IEnumerable<RtEventInfo> Dequeue(long subscriberId);
    public abstract void SaveEvent(EventListenerInfo info, byte[] eventData, string CallBackUrl);
}

/// <summary>
/// Factory class to provide the right queue for the given queue type
/// </summary>
internal static class RequestQueueFactory
{
    private static InMemoryRequestQueue _InMemoryRequestQueue;

    /// <summary>
    /// Created on first access and then reused by every CreateQueue overload.
    /// </summary>
    private static InMemoryRequestQueue InMemoryRequestQueue
    {
        get
        {
            if (_InMemoryRequestQueue == null)
            {
                _InMemoryRequestQueue = new InMemoryRequestQueue();
            }

            return _InMemoryRequestQueue;
        }
    }

    /// <summary>
    /// Any queue type other than InMemory throws an Exception carrying a localized message.
    /// </summary>
    internal static IRequestQueue CreateQueue(RequestQueueType queueType, IServerComponentHost host, IServerComponent eventManager)
    {
        switch (queueType)
        {
            case RequestQueueType.InMemory:
                return InMemoryRequestQueue;
            default:
                throw new Exception(Selmerel.Localization.Localizable.Messages.QueueNotAvailableForTheGivenQueueType.Text);
        }
    }

    internal static IRequestQueue CreateQueue(RequestQueueType queueType, Core.DatabaseInfo dbInfo)
    {
        switch (queueType)
        {
            case RequestQueueType.InMemory:
                return InMemoryRequestQueue;
            default:
                throw new Exception(Selmerel.Localization.Localizable.Messages.QueueNotAvailableForTheGivenQueueType.Text);
        }
    }

    internal static IRequestQueue CreateQueue(RequestQueueType queueType)
    {
        switch (queueType)
        {
            case RequestQueueType.InMemory:
                return InMemoryRequestQueue;
            default:
                throw new Exception(Selmerel.Localization.Localizable.Messages.QueueNotAvailableForTheGivenQueueType.Text);
        }
    }
}
