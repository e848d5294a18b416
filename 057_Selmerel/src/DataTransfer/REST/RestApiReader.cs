/*
 * Presents RestApiRequestProcessor as a BaseReader. Open initializes the processor, each read is
 * pulled from it, close and terminate reach it before the base handling, and its unhandled-error
 * events are raised again as this reader's own.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Rest;

namespace Selmerel.DataTransfer.REST
{
    internal class RestApiReader : BaseReader
    {
        private readonly RestApiRequestProcessor Processor;
        public RestApiReader(DataflowItemDataRestOpenApi rest, IFlowRuntimeContext context)
            : base(rest.OutputLayout, context)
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

        /// <summary>
        /// Whatever ReadNext returns is passed through as it is, including null.
        /// </summary>
        protected override RecordObject ReadNextRecord()
        {
            return Processor.ReadNext();
        }
    }
}
