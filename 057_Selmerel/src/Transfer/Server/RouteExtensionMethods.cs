/*
 * Extension helpers over a matched route's leaf node: one chooses which stored runtime info serves
 * a request, another copies status flags from an endpoint onto matching runtime infos. Matching
 * compares the flow's relative path, request type, deployment id, resource and REST method.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.Server;

public static class RouteExtensionMethods
{
    public static EndpointRuntimeInfo GetRuntimeInfo(this RouteInfo<EndpointRuntimeInfo> info, bool returnFirstAsync)
    {
        if (info?.LeafNode is null)
            return null;

        // Preference order is an active entry of the wanted type, then any entry of that type,
        // then the first entry. Example: given an inactive sync entry and an active async entry
        // with returnFirstAsync false, the first pass finds nothing and the second returns the
        // inactive sync entry.
        var endpointRuntimeInfo = info.LeafNode.DataBag.OfType<EndpointRuntimeInfo>()
                                      .FirstOrDefault(inf => inf.IsActive && IsValid(inf, returnFirstAsync));

        if (endpointRuntimeInfo is not null)
            return endpointRuntimeInfo;

        endpointRuntimeInfo = info.LeafNode.DataBag
                                  .FirstOrDefault(inf => IsValid(inf, returnFirstAsync));

        return endpointRuntimeInfo ?? info.LeafNode.DataBag.FirstOrDefault();
    }

    private static bool IsValid(EndpointRuntimeInfo info, bool returnFirstAsync)
    {
        // returnFirstAsync picks which processing type counts as valid; any other request type
        // fails in both cases.
        if (!returnFirstAsync)
            return info.Endpoint.RequestType == RequestProcessingType.Sync;

        return info.Endpoint.RequestType == RequestProcessingType.Async;
    }

    public static void Update(this RouteInfo<EndpointRuntimeInfo> info, Endpoint endpoint)
    {
        if (info.LeafNode is null)
            return;

        var existingEpInfo = info.LeafNode.DataBag.OfType<EndpointRuntimeInfo>();

        existingEpInfo.ForEach(runtime =>
        {
            if (runtime.IsRuntimeInfoEqualToDisplayInfo(endpoint))
            {
                // Flags are written to both the runtime info and its Endpoint, so the two views
                // agree.
                runtime.IsActive = runtime.Endpoint.IsActive = endpoint.IsActive;
                runtime.RequiresNoAuth = runtime.Endpoint.RequiresNoAuth = endpoint.RequiresNoAuth;
            }
        });
    }

    public static bool IsRuntimeInfoEqualToDisplayInfo(this EndpointRuntimeInfo runtime, Endpoint endpoint)
    {
        var run = runtime.Endpoint;

        // Null flow paths on both sides compare as equal.
        return run.FlowPath?.RelativePath == endpoint.FlowPath?.RelativePath
               && run.RequestType == endpoint.RequestType
               && run.DeploymentId == endpoint.DeploymentId
               && run.Resource == endpoint.Resource
               && run.RestMethod == endpoint.RestMethod;
    }
}
