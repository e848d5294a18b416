/*
 * Lookup cache kinds: none, static, dynamic, persisted, or database.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public enum LookupCacheType
    {
        None,
        Static,
        Dynamic,
        Persisted,
        Db
    }
}
