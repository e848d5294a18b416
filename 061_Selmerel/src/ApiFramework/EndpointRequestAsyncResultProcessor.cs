/*
 * Answers a queued HTTP request for the output of an asynchronous job. It looks the output up by
 * AsyncJobId on the host's job manager, then either returns not found or wraps the stored result
 * in a new EndpointResult and copies its headers.
 */
using System;
using System.Threading.Tasks;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Oql.MessageQueue;
using Selmerel.Transfer.Server;

namespace Selmerel.ApiFramework;

public class EndpointRequestAsyncResultProcessor : EndpointRequestAsyncStatusProcessor
{
    public EndpointRequestAsyncResultProcessor(IServerComponentHost host) : base(host)
    {
    }

    public override async Task<EndpointResult> Process(HttpRequestQueueMessage httpRequestQueueMessage, PreprocessorContext info)
    {
        var result = new EndpointResult();

        // The host must be a TransferServer; any other host makes this cast throw.
        var t = ((TransferServer)info.Host).JobManager.GetAsyncJobOutput(httpRequestQueueMessage.AsyncJobId);

        var output = t?.Result;

        // A missing job output and one with a null Result both end here as not found.
        if (output == null)
        {
            result.SetNotFound();

            return result;
        }

        return await Task.FromResult(SetResponse(httpRequestQueueMessage.GetObject<SerializableHttpContext>(info.Host), output));
    }

    public EndpointResult SetResponse(SerializableHttpContext context, AsyncEndpointResult output)
    {
        var result = new EndpointResult();
        
        result.SetAsyncResponse(output);

        // Headers go onto the deserialized context's response, not onto the returned result, and a
        // null header list is skipped.
        SetHeaders(context, output);

        return result;
    }

    private void SetHeaders(SerializableHttpContext context, AsyncEndpointResult output)
    {
        output.Headers?.ForEach(nmValue =>
        {
            context.Response.Headers.Add(nmValue.Name, new string(nmValue.Value.AsSpan()));
        });
    }
}
