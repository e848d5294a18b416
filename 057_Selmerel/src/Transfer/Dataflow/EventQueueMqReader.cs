/*
 * Reads dataflow records from a message queue. Open must be called first to create the connection;
 * each ReadNextRecord then dequeues one persisted event and deserializes its value.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    class EventQueueMqReader : EventQueueReader
    {
        readonly MqInfo MqInfo;
        IMqConnection Connection;
        readonly RtEventPersister Persister;

        public EventQueueMqReader(DataflowItemDataSource source, MqInfo info) : base(source)
        {
            MqInfo = info;
            Persister = new RtEventPersister();
        }

        public override void Open()
        {
            Connection = MqInfo.CreateConnection();
        }

        protected override RecordObject ReadNextRecord()
        {
            try
            {
                // The loop body returns on its first pass, so this acts as a single check; null is
                // returned when the read is cancelled or terminating, and also after an exception
                // has been reported.
                while (!Context.CancellationToken.IsCancellationRequested && !IsTerminating)
                {
                    RtEventInfo info = Persister.Dequeue(Connection);
                    return Deserialize(info.Value);
                }
            }
            catch (Exception e)
            {
                this.RaiseUnhandledException(e);
            }
            return null;
        }
    }
}
