/*
 * Event arguments that pair an endpoint request with its response, both set at construction and
 * read-only afterwards.
 */
using Selmerel.Core;
using Selmerel.Transfer.REST;
using System;

public class EndpointRequestCompletionArgs : EventArgs
{
    public EndpointRequestCompletionArgs(EndpointRequest request, EndpointResponse response)
    {
        Request = request;
        Response = response;
    }

    public EndpointRequest Request { get; }
    public EndpointResponse Response { get; }
}
