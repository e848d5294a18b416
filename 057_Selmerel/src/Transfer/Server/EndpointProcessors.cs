/*
 * Runs an endpoint request through an ordered pipeline, the validator first and then the executor.
 * Processors that are not applicable are skipped, and each applicable one is initialized before it
 * processes. A processor returning false ends the chain, so a request rejected earlier in the
 * chain never reaches the later processors. Any exception is written to the job trace and
 * completes the request with an error response.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer.Server;

internal class EndpointProcessors : List<IRequestProcessor>
{
    public EndpointProcessors(IServerComponentHost host, ServerComponentApiEndpointManagerBase endpointManager)
    {
        Host = host;
        Add(new EndpointRequestValidator(host, endpointManager));
        Add(new RequestExecutionProcessor(host, endpointManager));
    }

    private IServerComponentHost Host { get; }

    public void Process(EndpointRequest epRequest)
    {
        try
        {
            foreach (var _ in this)
            {
                if (!_.IsApplicable)
                {
                    continue;
                }

                _.Initialize();
                if (!_.Process(epRequest))
                {
                    break;
                }
            }
        }
        catch (Exception ex)
        {
            var traceItem = epRequest.BuildException(ex);
            Host.JobTraceWriter.Write(traceItem);
            epRequest.RaiseCompleted(ex.BuildEndpointResponse());
        }
    }
}
