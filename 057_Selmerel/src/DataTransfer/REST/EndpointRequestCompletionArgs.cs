using System;
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST
{
    /// <summary>
    /// Event payload that pairs a request with its response. Both are fixed at construction, and
    /// the response may be null.
    /// </summary>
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
}
