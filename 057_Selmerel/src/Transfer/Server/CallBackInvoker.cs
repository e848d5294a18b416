/*
 * Sends a POST to the request's callback URL with a Location header, built from the host and the
 * id, that points at the async response. A null request or a blank callback URL does nothing, and
 * any exception thrown is raised as a host error event instead of reaching the caller.
 */
using System;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using RestSharp;

namespace Selmerel.Transfer.Server;

public class CallBackInvoker : DisposableBase
{
    public CallBackInvoker(IServerComponentHost host)
    {
        Host = host;
    }

    private IServerComponentHost Host { get; }

    public void CallBack(EndpointRequest epRequest, long id)
    {
        try
        {
            if (epRequest == null || string.IsNullOrWhiteSpace(epRequest.CallbackUrl))
            {
                return;
            }

            var client = new RestClient(epRequest.CallbackUrl);
            var request = new RestRequest(string.Empty, Method.Post);
            var locationUrl = PubHelper.GetAsyncResponseLocation(Host, id);
            request.AddHeader("Location", locationUrl);
            client.Execute(request);
        }
        catch (Exception e)
        {
            Host.RaiseErrorEvent(new ErrorInfo(e));
        }
    }
}
