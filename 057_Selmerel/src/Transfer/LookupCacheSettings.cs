/*
 * Declares an internal settings class for lookup caching that defines no members.
 */
namespace Selmerel.Transfer
{
    internal class LookupCacheSettings
    {
        
    }
}
