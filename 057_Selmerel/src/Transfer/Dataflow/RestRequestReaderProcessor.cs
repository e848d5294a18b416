/*
 * Exposes a single REST request record as a reader. After a reset, the first ReadNextRecord call
 * pulls a record from the GetRequestRecord delegate and passes it through a
 * RestRequestProcessorBase, which reshapes it into the outbound layout. The result is returned
 * wrapped in a new RecordObject, and every later call returns null until OnReset clears the flag.
 * Open must run first so the processor's slot indexes are set.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class RestRequestReaderProcessor : BaseReader
{
    private readonly RestRequestProcessorBase Processor;

    // dependency injection
    public Func<RecordObject> GetRequestRecord;

    private bool _RecordProcessed;

    public RestRequestReaderProcessor(
        DataflowItemDataRestRequest dataflowItemDataRestInput,
        DataflowRuntimeContext context) : base(dataflowItemDataRestInput.OutputLayout,
        context)
    {
        Processor = new RestRequestProcessorBase(dataflowItemDataRestInput, context);
        Processor.UnhandledException += Processor_UnhandledException;
    }

    private void Processor_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        RaiseUnhandledException(e);
    }

    protected override void OnReset()
    {
        _RecordProcessed = false;
    }

    public override void Open()
    {
        Processor.Initialize();
    }

    protected override void OnClose()
    {
        Processor?.Close();
        base.OnClose();
    }

    protected override void OnTerminate()
    {
        Processor?.Terminate();
        base.OnTerminate();
    }

    protected override RecordObject ReadNextRecord()
    {
        if (_RecordProcessed)
            return null;

        // Retrieves the request data from the external source.
        var input = GetRequestRecord?.Invoke();
        
        // The flag is set before building, so a missing or unbuildable input still ends the read
        // sequence.
        _RecordProcessed = true;

        var task = new DataflowTask { Mapped = input };
        var record = Processor.BuildOutput(task);
        if (record is null) return null;
        return new RecordObject(record, null);
    }
}
