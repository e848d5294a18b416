/*
 * Resolves a named prompt template through the database cache, fills in its parameters and derives
 * the key under which the model's result is cached. Callers take the (prompt, key) pair from Get
 * and look it up with TryGetCachedResult. On a miss they store the new result with
 * SetResultToCache, passing the same pair. Only the Database cache type is served here.
 */
using System.Security.Cryptography;
using Selmerel.Core;
using Selmerel.TransferServiceSkeleton.Services;

namespace Selmerel.DataTransfer.AIFeatures;

public class AiPromptManager
{
    private readonly AiPromptDbCache _dbcache;

    public AiPromptManager(AiPromptDbCache dbcache)
    {
        _dbcache = dbcache;
    }

    public (string parameterizedPrompt, string uniqueKey) Get(string name, params string[] parameters)
    {
        var prompt = _dbcache.Get(name);

        // Without a stored template the pair is (null, null).
        if (prompt == null)
        {
            return (null, null);
        }

        var text = prompt.Text;

        // With no parameters the template is returned unformatted and the prompt name itself is
        // the key, so braces stay literal.
        if (parameters.Length == 0)
        {
            return (text, name);
        }

        // The key hashes the template text, not the name, so the same text and arguments give the
        // same key under any name.
        var promptKey = BuildUniqueKey(text, parameters);

        // string.Format fills {0}, {1} and so on; a placeholder index beyond the parameters throws
        // FormatException.
        return (string.Format(text, parameters), promptKey);
    }

    private string BuildUniqueKey(string text, string[] parameters)
    {
        // Template and parameters are joined with commas before hashing, each parameter's "\" and
        // "," escaped with a backslash, e.g. "Hi {0}" with "a","b" hashes "Hi {0}a,b".
        var sb = text + parameters.Select(p => p?.Replace("\\", "\\\\").Replace(",", "\\,")).ToArray().ToDelimitedString(",");

        var hash = sb.ToSha256();

        // Strips any hyphens from the hash string.
        return hash.Replace("-", string.Empty);
    }

    public bool TryGetCachedResult(string key, AiPromptCacheType aiPromptCacheType, out string cacheResult)
    {
        var result = TryGetResult(key, aiPromptCacheType, out var resultCacheItem);

        cacheResult = result ? resultCacheItem.Result : null;

        return result;
    }

    private bool TryGetResult(string key, AiPromptCacheType aiPromptCacheType, out ResultCacheItem result)
    {
        var cache = GetCacheProvider(aiPromptCacheType);

        return cache.TryGetResult(key, out result);
    }

    private AiPromptCache GetCacheProvider(AiPromptCacheType aiPromptCacheType)
    {
        AiPromptCache cache;
        if (aiPromptCacheType == AiPromptCacheType.Database)
        {
            cache = _dbcache;
        }
        else
        {
            // FileSystem and Memory are not served by this manager.
            throw new NotImplementedException();
        }

        return cache;
    }

    public void SetResultToCache((string parameterizedPrompt, string uniqueKey) parameterizedPrompt, string result,
        AiPromptCacheType aiPromptCacheType)
    {
        // Non-database types fall through the switch, so nothing is stored for them.
        switch (aiPromptCacheType)
        {
            case AiPromptCacheType.Database:
                var cacheItem = GetResultCacheItem(parameterizedPrompt, result);
                _dbcache.SetResult(parameterizedPrompt.uniqueKey, cacheItem);
                break;
        }
    }

    private ResultCacheItem GetResultCacheItem((string parameterizedPrompt, string uniqueKey) parameterizedPrompt,
        string result)
    {
        return new ResultCacheItem
        {
            Tag = parameterizedPrompt.parameterizedPrompt,
            Result = result
        };
    }

    public static AiPromptManager Build(ICreatesConnection host, AiCacheManager cacheManager)
    {
        var dbCache = new AiPromptDbCache(cacheManager, host);
        var aiCachedPromptManager = new AiPromptManager(dbCache);

        return aiCachedPromptManager;
    }
}
