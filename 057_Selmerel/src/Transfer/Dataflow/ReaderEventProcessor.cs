/*
 * Polls a source at a fixed interval in seconds and raises one event for each record read on that
 * poll. Each poll creates, initializes and disposes its own reader.
 */
using System;

namespace Selmerel.Transfer.Dataflow;

internal class ReaderEventProcessor : PollingEventProcessorBase
{
    private readonly DataflowItemDataSource Source;
	public ReaderEventProcessor( DataflowItemDataSource itemData, DataflowRuntimeContext context, int pollingIntervalInSeconds) : base( itemData, pollingIntervalInSeconds)
	{
        Source = itemData;
        Context = context;

    }
    protected override void Poll(DateTime signalTime)
    {
        // CreateProcessor must return an IReader here, or the cast throws. A new reader on each
        // poll reads the source from its start.
        using (var reader = (IReader)Source.CreateProcessor((DataflowRuntimeContext)Context))
        {
            reader.Initialize();
            
            // Events are raised one by one while reading, before the reader is disposed.
            foreach (var recordObject in reader)
            {                
                RaiseEventOccurred(recordObject);
            }
        }
    }
}
