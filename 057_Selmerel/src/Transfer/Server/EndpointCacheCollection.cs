/*
 * Files endpoint process pools under resource plus method, matching
 * CachedProcessEndpoint.GetCacheKey, so requests find their processes.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
	internal class EndpointCacheCollection : ProcessCacheCollectionBase<CachedProcessEndpoint, IEndpointRequest>
	{
		protected override string GetRequestKey(IEndpointRequest request)
		{
			return request.Resource + request.Method;
		}
	}
}
