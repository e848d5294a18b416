/*
 * Binds the generic process cache to endpoint processes and requests. Adds ClearEndpoint, which
 * passes an endpoint key to the base Clear.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Server
{
	internal abstract class ProcessCacheBase : ProcessCacheGenericBase<CachedProcessEndpoint, IEndpointRequest>, IProcessCache
	{
		protected ProcessCacheBase(IServerComponentHost host) : base(host)
		{
		}

		public virtual void ClearEndpoint(string endPoint)
		{
			Clear(endPoint);
		}
	}
}
