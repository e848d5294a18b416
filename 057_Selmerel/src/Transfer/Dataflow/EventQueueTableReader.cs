/*
 * Reads events queued for one subscriber from a request queue. Open must run first, since it
 * creates the queue from JaldaLinContext.RequestQueueType and DbInfo.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

internal class EventQueueTableReader : EventQueueReader
{
    public DatabaseInfo DbInfo;
    private readonly long SubscriberId;
    private IRequestQueue Persister;

    public EventQueueTableReader(
        DataflowItemDataBase source,
        DatabaseInfo dbInfo,
        long subscriberId
    )
        : base(source)
    {
        DbInfo = dbInfo;
        SubscriberId = subscriberId;
    }

    public override void Open()
    {
        Persister = RequestQueueFactory.CreateQueue(
            JaldaLinContext.RequestQueueType,
            DbInfo
        );
    }

    protected override RecordObject ReadNextRecord()
    {
        try
        {
            // Only the first event yielded by Dequeue is used per call. Null is returned when
            // there is none, or when an error has been reported through RaiseUnhandledException.
            foreach (var @event in Persister.Dequeue(SubscriberId))
            {
                return Deserialize(@event.Value);
            }
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }

        return null;
    }
}
