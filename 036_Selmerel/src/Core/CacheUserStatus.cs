/*
 * Per-entity caching states numbered 0 to 3; OutOfDate is the only member without an
 * EnumDescription.
 */
namespace Selmerel.Core
{
    public enum CacheUserStatus
    {
        [EnumDescription("Caching is not enabled for this entity")]
        Disabled,
        [EnumDescription("Caching is active for this entity")]
        Active,
        [EnumDescription("Caching is paused for this entity")]
        Paused,
        OutOfDate
    }
}
