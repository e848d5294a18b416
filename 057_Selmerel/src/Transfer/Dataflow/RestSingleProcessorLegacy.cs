/*
 * Adapts RestRequestProcessorLegacy to single-record processing: each mapped record becomes one
 * request with no paging loop. The inner processor is created in the constructor, follows this
 * wrapper's initialize, close, terminate and dispose calls, and its unhandled exceptions are
 * passed on as this processor's own.
 */
using System;


namespace Selmerel.Transfer.Dataflow
{
    internal class RestSingleProcessorLegacy : SingleProcessorBase
    {
        private readonly RestRequestProcessorLegacy Processor;

        private DataflowItemDataRest Rest;

        public RestSingleProcessorLegacy(DataflowItemDataRest rest,IFlowRuntimeContext context):base(rest.Name)
        {
            Rest = rest;
            Context = context;

            Processor = new RestRequestProcessorLegacy(rest, context);
            Processor.UnhandledException += new EventHandler<Selmerel.Core.UnhandledErrorEventArgs>(Processor_UnhandledException);
        }

        private void Processor_UnhandledException(object sender, Selmerel.Core.UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e.ErrorInfo);
        }

        protected override void OnInitialize()
        {
            Processor.Initialize(); 
        }

        /// <summary>
        /// Returns the output record, or null when the service sent no content.
        /// </summary>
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

        /// <summary>
        /// The inner processor is disposed only on explicit disposal, before the base class cleans
        /// up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Processor.Dispose();

            base.Dispose(disposing);
        }
    }
}
