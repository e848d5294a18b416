/*
 * Agent component that polls for endpoint requests using the agent endpoint list and runs each
 * request on the thread pool. Request XML strings are queued, then dequeued while the process
 * limit allows, and each one raises the pending count. A request's Completed event writes the
 * response back through the service helper and frees its slot. The catalog firewall passed to the
 * base is null, so the base never subscribes to catalog flow changes.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Events.ServerEvents;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Server;

internal class ServerComponentAgent : ServerComponentApiEndpointManager
{
    private readonly ServiceHelper Helper;
    private readonly ConcurrentQueue<string> RequestsToProcess;

    public ServerComponentAgent(IServerComponentHost host) : base(host, null)
    {
        RequestsToProcess = new ConcurrentQueue<string>();
        Helper = new ServiceHelper(host);
        // Configure runs once here, before any poll uses the helper.
        Helper.Configure();
    }

    protected override ServerComponentTypes ComponentType => ServerComponentTypes.APIServiceAgent;

    protected override void PollJobs()
    {
        // The poll is limited to endpoints the tree builder placed in the agent list.
        var list = Helper.Poll(ActiveEndpoints.AgentSwagger);

        if (list == null) return;

        list.TransferObjects.ForEach(item =>
        {
            RequestsToProcess.Enqueue(item);
        });

        // Items still queued when the limit is reached wait until a later poll calls Process
        // again.
        Process();
    }

    void Process()
    {
        while (!IsMaxProcessCountReached && RequestsToProcess.TryDequeue(out var item))
        {
            // The slot is counted before the task starts and is freed by the Completed handler or
            // by the catch in Start.
            Interlocked.Increment(ref PendingCount);
            JaldaLinContext.EventManager.RaiseEvent(new PendingCountUpdatedEvent(PendingCount, Host.Name));

            Task.Run(() => Start(item), JaldaLinContext.MasterCancellationToken.Token);
        }
    }

    void Start(string requestXml)
    {
        EndpointRequest request = null;

        var epResonse = new EndpointResponse();

        try
        {
            request = (XmlConverter.XmlToClassObject(requestXml, typeof(EndpointRequest))) as EndpointRequest;

            // Subscribed before processing, so a completion raised during ProcessRequest still
            // writes the response.
            request.Completed += (sender, e) =>
            {
                epResonse = e.Response;

                var epResult = new AsyncEndpointResult(epResonse)
                {
                    Id = request.RequestId
                };

                Helper.WriteResponse(epResult);

                DecrementPendingCount();
            };

            request.BuildQueryParameters();

            ProcessRequest(request);
        }
        catch (Exception ex)
        {
            // Raising Completed with an error response still sends a reply and frees the pending
            // slot. A request that could not be read gets no reply; only its slot is freed.
            if (request == null)
            {
                DecrementPendingCount();
                return;
            }

            request.RaiseCompleted(ex.BuildEndpointResponse());
        }
    }
}
