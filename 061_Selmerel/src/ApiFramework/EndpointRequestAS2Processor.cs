/*
 * Hands AS2 endpoint requests to the host on a worker thread and returns a task that completes
 * when the request raises its Completed event. The completion handler builds the HTTP action
 * result from the request and response and logs progress. It then resolves the
 * TaskCompletionSource stored on the request, which ends the caller's await.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.ApiFramework.Services;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ApiFramework
{
    class EndpointRequestAS2Processor : EndpointRequestPreprocessorBase
    {
        public override Task<EndpointResult> Process(HttpRequestQueueMessage httpRequestQueueMessage, PreprocessorContext info)
        {
            // RunContinuationsAsynchronously keeps the awaiting code from running inline on the
            // thread that calls SetResult inside the event handler.
            var taskCompletionSource =
                new TaskCompletionSource<EndpointResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            info.EndpointRequest.TaskCompletionSource = taskCompletionSource;

            var endpointRequest = info.EndpointRequest;
            endpointRequest.Host ??= Host;

            // Subscribing before Task.Run starts the work means a fast completion cannot fire
            // before a handler is attached.
            info.EndpointRequest.Completed += EndpointRequestOnCompleted;

            Task.Run(() =>
            {
                Host.ProcessAS2EndpointRequest(info.EndpointRequest);
            });

            return taskCompletionSource.Task;
        }

        private void EndpointRequestOnCompleted(object? sender, Selmerel.DataTransfer.REST.EndpointRequestCompletionArgs e)
        {
            var results = new EndpointResult();

            AddInfo(e.Request, Strings.BuildingResponse);

            var httpResult = new ActionResultBuilder().Build(e.Request, e.Response);

            results.SetResponse(httpResult, e.Request, e.Response);

            AddInfo(e.Request, Strings.Responding);

            ((TaskCompletionSource<EndpointResult>)e.Request.TaskCompletionSource).SetResult(results);
        }

        public EndpointRequestAS2Processor(IServerComponentHost host) : base(host)
        {
        }
    }
}
