/*
 * Cluster states; Running, 0, is the default, and there are two paused states.
 */
namespace Selmerel.Core
{
    public enum ClusterStatus
    {
        Running,
        ScheduledPaused,
        UserPaused,
        PurgeInProgress
    }
}
