/*
 * Base for processors that publish events. Stop first sets StopRequested, so loops that check it
 * see the request, and then calls the OnStop hook. RaiseEventOccurred sends the record itself when
 * no Listener is attached. When a listener is attached, it sends the listener together with the
 * record's serialized bytes.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

internal class EventProcessorBase : ProcessorBase, IEventProcessor
{
    protected readonly IFlowItemData ItemData;
    protected bool StopRequested;

    public EventProcessorBase(IFlowItemData eventData)
        : base(eventData.Name)
    {
        ItemData = eventData;
    }

    public void Stop()
    {
        StopRequested = true;
        OnStop();
    }

    protected void RaiseEventOccurred(RecordObject record)
    {
        EventOccurred?.Invoke(
            this,
            Listener == null
                ? new EventProcessorEventArgs { Record = record }
                : new EventProcessorEventArgs
                {
                    Listener = Listener,
                    Data = record.GetByteArray()
                }
        );
    }

    protected virtual void OnStop() { }

    public event EventHandler<EventProcessorEventArgs> EventOccurred;
    public EventListener Listener { get; set; }
}
