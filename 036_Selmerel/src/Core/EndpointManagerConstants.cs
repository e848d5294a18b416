/*
 * Holds the readable names used for endpoint manager pipeline and cache figures; the values
 * contain spaces, so any lookup keyed on them must match exactly.
 */
namespace Selmerel.Core;

public static class EndpointManagerConstants
{
    public const string CachedNonPaginatedPipelines = "Cached Non Paginated Pipelines";
    public const string CachedPaginatedPipelines = "Cached Paginated Pipelines";
    public const string PaginatedCacheSize = "Paginated Cache Size";
    public const string NonPaginatedCacheSize = "Non Paginated Cache Size";
    public const string ConcurrentPipelines = "Concurrent Pipelines";
}
