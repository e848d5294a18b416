/*
 * Turns a CAPI endpoint request into an awaitable result. Process starts the host's processing in
 * the background and returns a task. That task completes when the request raises Completed, at
 * which point the response is built into an action result.
 */
using Selmerel.ApiFramework;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Localization;

namespace Selmerel.TransferServiceWebApi;

class EndpointRequestCapiProcessor(IServerComponentHost host) : EndpointRequestPreprocessorBase(host)
{
    public override Task<EndpointResult> Process(HttpRequestQueueMessage httpRequestQueueMessage, PreprocessorContext info)
    {
        // Continuations run asynchronously, so code awaiting the result does not run inline on the
        // thread that calls SetResult.
        var tcs = new TaskCompletionSource<EndpointResult>(TaskCreationOptions.RunContinuationsAsynchronously);

        info.EndpointRequest.TaskCompletionSource = tcs;

        info.EndpointRequest.Host ??= Host;

        // The handler is subscribed before processing starts, so a fast completion is not missed.
        info.EndpointRequest.Completed += EndpointRequestOnCompleted;

        Task.Run((() => Host.ProcessCapiEndpointRequest(info.EndpointRequest)));

        return tcs.Task;
    }

    private void EndpointRequestOnCompleted(object? sender, Selmerel.DataTransfer.REST.EndpointRequestCompletionArgs e)
    {
        var result = new EndpointResult();

        AddInfo(e.Request, Localizable.Strings.BuildingResponse);

        var actionResult = new ActionResultBuilder().Build(e.Request, e.Response);

        result.SetResponse(actionResult, e.Request, e.Response);

        AddInfo(e.Request, Localizable.Strings.Responding);

        ((TaskCompletionSource<EndpointResult>)e.Request.TaskCompletionSource!).SetResult(result);
    }
}
