/*
 * Reads and writes cached AI results through an AiCachePersister built from the connection host. A
 * write looks up an existing entry by the result's HashedData. If one is found, it copies that
 * entry's CacheId onto the result and updates it; otherwise it inserts a new entry.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.AIFeatures;

namespace Selmerel.TransferServiceSkeleton.Services
{
    public class AiCacheManager
    {
        private readonly AiCachePersister _aiCachePersister;

        public AiCacheManager(ICreatesConnection host)
        {
            _aiCachePersister = new AiCachePersister(host);
        }

        public AiCacheResponseModel TryGetCacheResult(string key)
        {
            // The out argument replaces this instance, so the response holds whatever TryGetResult
            // assigned, even on a miss.
            var cache = new AiCache();

            if (_aiCachePersister.TryGetResult(key, out cache))
            {
                return new AiCacheResponseModel(cache, true);
            }
            else
            {
                return new AiCacheResponseModel(cache, false);
            }
        }

        public bool TrySetCacheResult(AiCache result)
        {
            AiCache existingResult = new AiCache(result);

            if (_aiCachePersister.TryGetResult(result.HashedData, out existingResult))
            {
                result.CacheId = existingResult.CacheId;
                return _aiCachePersister.TryUpdateResult(result);
            }

            return _aiCachePersister.TrySetResult(result);
        }
    }
}
