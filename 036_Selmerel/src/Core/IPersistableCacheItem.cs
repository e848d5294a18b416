/*
 * Cache entry identified by Id and CacheKey, with its last update time.
 */
namespace Selmerel.Core;

public interface IPersistableCacheItem
{
    long Id { get; }
    string CacheKey { get; }
    DateTime UpdateDtTm { get; }
}
