/*
 * Routes endpoint runtime infos by resource URL and HTTP method in a concurrent URL tree, and
 * holds the Swagger info list for the host. Add keys a route by the method's ToString text, while
 * removal looks the route up by the method's description. Removal therefore only finds entries
 * when those two texts match.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts.Server.RestApiModels;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server;

public class EndpointProcessTree(IServerComponentHost host) : ConcurrentUrlTree<EndpointRuntimeInfo>
{
    public IServerComponentHost Host { get; } = host;
    public readonly EndpointSwaggerInfoList AgentSwagger = new(host);
    private readonly object _lock = new();

    public void Add(EndpointRuntimeInfo epInfo)
    {
        AddUrl(epInfo.Resource, epInfo.Method.ToString(), epInfo);
    }

    public RouteInfo<EndpointRuntimeInfo> Find(EndpointRequest context)
    {
        return Find(context.Resource, context.Method);
    }

    public void Remove(List<EndpointRuntimeInfo> deletedInfos)
    {
        deletedInfos?.ForEach(RemoveItem);
    }

    private void RemoveItem(EndpointRuntimeInfo infoToRemove)
    {
        var routeInfo = Find(infoToRemove.Resource, infoToRemove.Method.GetDescription());
        if (routeInfo == null)
        {
            return;
        }

        var count = routeInfo.LeafNode.DataBag.Count;
        // Walks the leaf's data bag backwards, so removing index i leaves the indexes still to
        // visit unchanged. Entries match when their ToString text equals that of the info being
        // removed, so every duplicate entry is removed.
        for (var i = count - 1; i >= 0; i--)
        {
            var eprInfo = routeInfo.LeafNode.DataBag.GetAt(i);
            if (eprInfo != null)
            {
                var runTimeInfo = eprInfo;
                if (runTimeInfo.ToString() == infoToRemove.ToString())
                {
                    lock (_lock)
                    {
                        routeInfo.LeafNode.DataBag.RemoveAt(i);
                    }
                }
            }
        }
    }

    public RouteInfo<EndpointRuntimeInfo> GetReouteInfo(string method, string resource) => Find(resource, method);
}
