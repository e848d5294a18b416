/*
 * Cached lookup keyed by a dynamic cache key column, with a dynamic cache option, database info
 * and table info.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IDynamicCachedLookup : ICachedLookup
    {
        string DynamicCacheKeyColumnName { get; set; }

        DynamicLookupCacheOption DynamicLookupCacheOption { get; set; }

        DatabaseInfo DbInfo { get; set; }

        TableInfo TableInfo { get; set; }
    }
}
