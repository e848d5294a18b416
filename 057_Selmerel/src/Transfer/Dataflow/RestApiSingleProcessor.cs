/*
 * Runs a REST item as a single-record step: each mapped record produces one call through
 * RestApiRequestProcessor.ProcessSingleRequest, and its result is returned. Initialize, close,
 * terminate, dispose and unhandled exceptions are all passed through to the inner processor.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
    internal class RestApiSingleProcessor : SingleProcessorBase
    {
        private DataflowItemDataRestOpenApi Rest;
        private readonly RestApiRequestProcessor Processor;

        public RestApiSingleProcessor(DataflowItemDataRestOpenApi rest, IFlowRuntimeContext context)
            : base(rest.Name)
        {
            Rest = rest;
            Context = context;
            // Created here rather than in OnInitialize, so its constructor, including the
            // shared-connection lookup, runs when the step is built.
            Processor = new RestApiRequestProcessor(rest, context);
            Processor.UnhandledException += Processor_UnhandledException;
        }

        private void Processor_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e.ErrorInfo);
        }

        protected override void OnInitialize()
        {
            // Process relies on this having run, because the inner processor builds its HTTP
            // client here.
            Processor.Initialize();
        }

        public override object Process(RecordObject mapped)
        {
            return Processor.ProcessSingleRequest(mapped);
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
}
