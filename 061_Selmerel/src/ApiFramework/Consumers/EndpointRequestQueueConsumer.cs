/*
 * Runs an HTTP request that arrived over the queue through EndpointExecuterService. It replies
 * with a serializable result that holds the endpoint result and the response headers.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST.HttpContext;
using MassTransit;
using Microsoft.AspNetCore.Mvc;

namespace Selmerel.ApiFramework.Consumers;

public class EndpointRequestQueueConsumer : IConsumer<HttpRequestQueueMessage>
{
    private readonly EndpointExecuterService _endpointExecuter;

    public EndpointRequestQueueConsumer(EndpointExecuterService endpointExecuter)
    {
        _endpointExecuter = endpointExecuter;
    }

    public async Task Consume(ConsumeContext<HttpRequestQueueMessage> context)
    {
        var response = await _endpointExecuter.Execute(context.Message);
        var endpointResult = new SerializableEndpointResult();
        endpointResult.EndpointResult = (EndpointResult)response;
        // The headers are read from the message's own Response object only after Execute returns,
        // so any headers set on that object during execution are included in the reply.
        endpointResult.Headers = context.Message.Object.Response.Headers.ToList();
        await context.RespondAsync(endpointResult);
    }
}
