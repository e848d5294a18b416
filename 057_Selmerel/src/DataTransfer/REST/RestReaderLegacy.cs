/*
 * Adapts the legacy REST request processor to the reader interface. Open initializes the
 * processor, each record read asks it for the next record, and close and terminate are passed to
 * it before the base handling runs. Exceptions from the processor are raised again as the reader's
 * own.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    internal class RestReaderLegacy : BaseReader
    {
        private readonly RestRequestProcessorLegacy Processor;

        public RestReaderLegacy(DataflowItemDataRest rest, IFlowRuntimeContext context)
            : base(rest.OutputLayout, context)
        {
            Processor = new RestRequestProcessorLegacy(rest, context);
            // The handler is attached in the constructor, so exceptions raised during Open are
            // already forwarded.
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
}
