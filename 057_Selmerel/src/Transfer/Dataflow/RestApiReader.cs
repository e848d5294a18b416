/*
 * Reads records from a REST API by delegating to a RestApiRequestProcessor built from the item and
 * context. Open must run first so the processor is initialized, and each ReadNextRecord call then
 * takes the next record from it. The processor's unhandled errors are re-raised through the
 * reader's own event, and Close and Terminate reach the processor before the base steps run.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;
internal class RestApiReader : BaseReader
{
    private readonly RestApiRequestProcessor Processor;

    public RestApiReader(DataflowItemDataRestOpenApi rest, IFlowRuntimeContext context) :
        base(rest.OutputLayout, context)
    {
        Processor = new RestApiRequestProcessor(rest, context);
        Processor.UnhandledException += Processor_UnhandledException;
    }

    private void Processor_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        RaiseUnhandledException(e.ErrorInfo);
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
        return Processor.ReadNext();
    }
}
