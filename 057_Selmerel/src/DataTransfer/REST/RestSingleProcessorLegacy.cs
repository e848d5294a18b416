/*
 * Adapts the legacy REST request processor to the single-record contract. Each mapped record
 * becomes one request, and initialize, close, terminate and dispose are forwarded to the wrapped
 * processor. Its unhandled exceptions are re-raised here with only their error info.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

internal class RestSingleProcessorLegacy : SingleProcessorBase
{
    private readonly RestRequestProcessorLegacy Processor;
    private DataflowItemDataRest Rest;

    public RestSingleProcessorLegacy(DataflowItemDataRest rest, IFlowRuntimeContext context) : base(rest.Name)
    {
        Rest = rest;
        Context = context;
        Processor = new RestRequestProcessorLegacy(rest, context);
        Processor.UnhandledException += Processor_UnhandledException;
    }

    private void Processor_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        RaiseUnhandledException(e.ErrorInfo);
    }

    protected override void OnInitialize()
    {
        Processor.Initialize();
    }
    public override object Process(RecordObject mapped)
    {
        // Exactly one request is made per record, so later pages are never fetched here.
        return Processor.ProcessSingleRequest(mapped)!;
    }
    protected override void OnClose()
    {
        Processor.Close();
        base.OnClose();
    }
    protected override void OnTerminate()
    {
        Processor.Terminate();
        base.OnTerminate();
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            Processor.Dispose();
        }
        base.Dispose(disposing);
    }
}
