/*
 * Packages the current HTTP request into a queue message: the builder holds the route prefix,
 * tenant name, component host and request context, and Build copies them into a new
 * HttpRequestQueueMessage.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Oql.MessageQueue;
using Microsoft.AspNetCore.Http;
namespace Selmerel.TransferServiceSkeleton.Controllers;

public class HttpQueueMessageBuilder
{
    private readonly string _prefix;
    private readonly string _subdomain;
    private readonly HttpContext HttpContext;
    private readonly IServerComponentHost _host;

    public HttpQueueMessageBuilder(IServerComponentHost host, string prefix, string subdomain, HttpContext httpContext)
    {
        _prefix = prefix;
        HttpContext = httpContext;
        _subdomain = subdomain;
        _host = host;
    }

    public HttpRequestQueueMessage Build()
    {
        var queueMessage = new HttpRequestQueueMessage
        {
            Prefix = _prefix
        };
        queueMessage.TenantName = _subdomain;
        // The live context is wrapped in SerializableHttpContext before being attached through the
        // host, so the message carries a serializable form of the request.
        queueMessage.SetObject(_host, new SerializableHttpContext(HttpContext));

        return queueMessage;
    }
}
