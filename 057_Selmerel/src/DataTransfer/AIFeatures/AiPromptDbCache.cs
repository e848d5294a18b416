/*
 * Serves AI prompt results from a database-backed store reached through AiCacheManager, adapting
 * its entries to and from ResultCacheItem. A hit copies the stored result and the decrypted
 * parameterized prompt into the item. A write packs tag, key and result into an AiCache and throws
 * a localized exception when the manager reports failure.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferServiceSkeleton.Services;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataTransfer.AIFeatures
{
    public class AiPromptDbCache : AiPromptCache
    {
        private readonly AiCacheManager cache;

        public AiPromptDbCache(AiCacheManager cache, ICreatesConnection host) : base(host)
        {
            this.cache = cache;
        }

        public override bool TryGetResult(string key, out ResultCacheItem resultCacheItem)
        {
            resultCacheItem = new ResultCacheItem();

            var cacheResult = cache.TryGetCacheResult(key);

            if (cacheResult.IsCacheHit)
            {
                resultCacheItem.Result = cacheResult.CacheObject.Result;
                resultCacheItem.Tag = cacheResult.CacheObject.GetDecryptedParameterziedPrompt();

                return true;
            }
            else
            {
                // On a miss the freshly built item is discarded, so callers get null together with
                // false.
                resultCacheItem = null;

                return false;
            }
        }

        public override void SetResult(string key, ResultCacheItem result)
        {
            var cache = new AiCache(result.Tag, key, result.Result);

            if (!this.cache.TrySetCacheResult(cache))
            {
                throw new Exception(Messages.AiCacheOperationFailed.Text);
            }
        }
    }
}
