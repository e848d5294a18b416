/*
 * Runs a REST item as an asynchronous set step. Each task's mapped record passes an error check,
 * then every page record from RestApiRequestProcessor.ProcessSetRequest is raised as a completed
 * result. The request processor is created and initialized in OnInitialize, its unhandled
 * exceptions are forwarded to this processor, and it is disposed on close or terminate.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow
{
    internal class RestApiSetProcessor : AsyncSetProcessorBase
    {
        private readonly DataflowItemDataRestOpenApi Rest;
        private RestApiRequestProcessor RequestProcessor;

        public RestApiSetProcessor(DataflowItemDataRestOpenApi rest, IFlowRuntimeContext context)
            : base(rest.Name)
        {
            Context = context;
            Rest = rest;
        }

        protected override void OnInitialize()
        {
            RequestProcessor = new RestApiRequestProcessor(Rest, Context);
            RequestProcessor.UnhandledException += (sender, info) => RaiseUnhandledException(info);
            RequestProcessor.Initialize();
        }

        public override void Process(IDataflowTask task)
        {
            // Runs before any request, so a rejected record causes no HTTP call.
            ThrowErrors(task.Mapped);

            // Results are raised as they are yielded, so each page's completion fires before the
            // next page is requested.
            foreach (var output in RunRequest(task))
            {
                RaiseTaskCompleted(output);
            }
        }

        private IEnumerable<RecordObject> RunRequest(IDataflowTask task)
        {
            foreach (var record in RequestProcessor.ProcessSetRequest(task.Mapped))
            {
                yield return record;
            }
        }

        /// <summary>
        /// Returns without throwing when mapped is null, when DoNotProcessRecordsWithErrors is off,
        /// or when HasErrors returns true; otherwise it throws the first message's text, if there
        /// is one.
        /// </summary>
        private void ThrowErrors(RecordObject mapped)
        {
            if (CanProcessWithErrors(mapped) || HasErrors(mapped))
            {
                return;
            }

            var firstMessage = mapped.GetFirstMessage();

            if (firstMessage == null)
            {
                return;
            }

            throw new Exception(firstMessage.Message);
        }

        private bool CanProcessWithErrors(RecordObject mapped)
        {
            return mapped == null || !Rest.DoNotProcessRecordsWithErrors;
        }
        /// <summary>
        /// Returns true when the record has no error flag and an error count of zero or less.
        /// </summary>
        private static bool HasErrors(RecordObject mapped)
        {
            return !mapped.HasErrors && mapped.ErrorCount <= 0;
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
