/*
 * Presents a REST request as a reader that yields a single record. Open initializes the wrapped
 * RestRequestProcessorBase, which resolves the slot indexes BuildOutput needs. ReadNextRecord asks
 * the GetRequestRecord delegate for the request, wraps it in a task and builds the output once.
 * Unhandled errors from the processor are re-raised by this reader, and close and terminate calls
 * are forwarded to it. OnReset clears the flag so that the next read can produce the record again.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    public class RestRequestReaderProcessor : BaseReader
    {
        private readonly RestRequestProcessorBase Processor;
        private bool _RecordProcessed;
        public Func<RecordObject> GetRequestRecord;

        public RestRequestReaderProcessor(DataflowItemDataRestRequest dataflowItemDataRestInput, DataflowRuntimeContext context) : base(dataflowItemDataRestInput.OutputLayout, context)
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
            // After the first call, every read returns null, which ends the stream.
            if (_RecordProcessed)
                return null;

            // An unset delegate yields a null mapped record, so BuildOutput returns null. The flag
            // is still set, so nothing more is read.
            var requestRecord = GetRequestRecord?.Invoke();
            _RecordProcessed = true;

            var task = new DataflowTask
            {
                Mapped = requestRecord
            };

            var record = Processor.BuildOutput(task);

            if (record is null)
                return null;

            // The built record is wrapped in a new RecordObject before it is returned.
            return new RecordObject(record);
        }
    }
}
