/*
 * Cache operations on a model entity. None = 0 is the default value.
 */
namespace Selmerel.Core
{
    public enum VirtualModelEntityOperation
    {
        None,
        PauseCache,
        ResumeCache,
        RefreshCache,
        GetCacheStatus
    }
}
