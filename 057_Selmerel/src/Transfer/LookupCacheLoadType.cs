/*
 * Sets whether a lookup cache loads on first use or at start.
 */
namespace Selmerel.Transfer
{
    public enum LookupCacheLoadType
    {
        LoadOnFirstUse,
        LoadAtStart
    }
}
