/*
 * Runs an endpoint request on the host asynchronously and returns a task that completes when the
 * request reports completion. Process stores a TaskCompletionSource on the request, subscribes to
 * Completed and then starts processing. The handler builds the action result, logs around it and
 * completes that stored source with the wrapped response.
 */
using System.Threading.Tasks;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Localization;

namespace Selmerel.ApiFramework;

internal class EndpointRequestProcessor : EndpointRequestPreprocessorBase
{
    public override Task<EndpointResult> Process(HttpRequestQueueMessage httpRequestQueueMessage, PreprocessorContext info)
    {
        // RunContinuationsAsynchronously keeps code awaiting the returned task off the thread that
        // raises Completed and calls SetResult.
        var endpointResultCompletion = new TaskCompletionSource<EndpointResult>(TaskCreationOptions.RunContinuationsAsynchronously);

        info.EndpointRequest.TaskCompletionSource = endpointResultCompletion;

        // An already assigned host is kept; only a missing one is filled with this processor's
        // host.
        info.EndpointRequest.Host ??= Host;

        // The source and the handler are both in place before Task.Run starts, so a request that
        // completes at once still finds them.
        info.EndpointRequest.Completed += EndpointRequestOnCompleted;

        Task.Run(() => Host.ProcessEndpointRequest(info.EndpointRequest));

        return endpointResultCompletion.Task;
    }

    private void EndpointRequestOnCompleted(object sender, Selmerel.DataTransfer.REST.EndpointRequestCompletionArgs e)
    {
        var result = new EndpointResult();
        AddInfo(e.Request, Localizable.Strings.BuildingResponse);
        var actionResult = new ActionResultBuilder().Build(e.Request, e.Response);
        result.SetResponse(actionResult, e.Request, e.Response);
        AddInfo(e.Request, Localizable.Strings.Responding);
        ((TaskCompletionSource<EndpointResult>)e.Request.TaskCompletionSource).SetResult(result);		
    }
    
    public EndpointRequestProcessor(IServerComponentHost host) : base(host) {}
}
