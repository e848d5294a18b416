/*
 * Detachable lookup with a cache, exposing cache type, load type, support for loading at start,
 * and a cache commit count.
 */
namespace Selmerel.Transfer
{
	public interface ICachedLookup : ILookupBase, ISupportsDetached, ICommitsCache
	{
		LookupCacheType CacheType { get; set; }

		LookupCacheLoadType LoadType { get; set; }

		bool SupportsLoadAtStart { get; }
	}	
}
