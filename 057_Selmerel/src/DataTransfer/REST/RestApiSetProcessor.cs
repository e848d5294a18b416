/*
 * Runs a configured REST call for each incoming dataflow task and passes each record the call
 * yields downstream. OnInitialize must run before Process, because it creates the request
 * processor and forwards that processor's unhandled-exception events through this one. Terminate
 * and close both dispose the request processor and then this object.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    internal class RestApiSetProcessor : AsyncSetProcessorBase
    {
        private readonly DataflowItemDataRestOpenApi Rest;
        private RestApiRequestProcessor RequestProcessor;

        public RestApiSetProcessor(
            DataflowItemDataRestOpenApi rest,
            IFlowRuntimeContext context)
            : base(rest.Name)
        {
            Context = context;
            Rest = rest;
        }

        protected override void OnInitialize()
        {
            RequestProcessor = new RestApiRequestProcessor(Rest, Context);
            RequestProcessor.UnhandledException += (_, info) => RaiseUnhandledException(info);

            RequestProcessor.Initialize();
        }

        public override void Process(IDataflowTask task)
        {
            // The check runs before any request is sent, so a record rejected here never produces
            // a call.
            ThrowErrors(task.Mapped);

            foreach (var record in RunRequest(task))
            {
                // Each result is raised as its own completion, with the flag false, as the lazy
                // enumeration yields it.
                RaiseTaskCompleted(record, false);
            }
        }

        private IEnumerable<RecordObject> RunRequest(IDataflowTask task)
        {
            foreach (var record in RequestProcessor.ProcessSetRequest(task.Mapped))
            {
                yield return record;
            }
        }

        private void ThrowErrors(RecordObject mapped)
        {
            // Returns without checking when there is no mapped record, when
            // DoNotProcessRecordsWithErrors is off, or when the record reports no error flag and
            // an error count of zero or less.
            if (CanProcessWithErrors(mapped) || HasErrors(mapped))
            {
                return;
            }
            
            var error = mapped.GetFirstMessage();

            // A record flagged with errors but carrying no message is let through.
            if (error == null)
            {
                return;
            }
                
            throw new Exception(error.Message);
        }

        private bool CanProcessWithErrors(RecordObject mapped)
        {
            return mapped == null || Rest.DoNotProcessRecordsWithErrors == false;
        }

        private static bool HasErrors(RecordObject mapped)
        {
            return mapped.HasErrors == false && mapped.ErrorCount <= 0;
        }

        protected override void OnTerminate()
        {
            RequestProcessor.Dispose(); 
            Dispose();
        }

        protected override void OnClose()
        {
            RequestProcessor.Dispose();
            Dispose();
        }
    }
}
