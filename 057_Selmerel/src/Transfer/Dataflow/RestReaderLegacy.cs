/*
 * Reads records for a legacy REST item by pulling them one at a time from
 * RestRequestProcessorLegacy. Open initializes the processor, close and terminate are forwarded to
 * it, and its unhandled exceptions are raised on this reader.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal class RestReaderLegacy : BaseReader
    {
        private readonly RestRequestProcessorLegacy Processor;

        public RestReaderLegacy(DataflowItemDataRest rest, IFlowRuntimeContext context)
            : base(rest.OutputLayout, context)
        {
            Processor = new RestRequestProcessorLegacy(rest, context);
            Processor.UnhandledException += Processor_UnhandledException;
        }

        private void Processor_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e.ErrorInfo);
        }

        public override void Open()
        {
            // Initialization is deferred to Open instead of the constructor.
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
}
