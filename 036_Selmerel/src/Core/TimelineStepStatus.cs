/*
 * Five step states, numbered implicitly from Pending = 0 to Skipped = 4.
 */
namespace Selmerel.Core
{
    public enum TimelineStepStatus
    {
        Pending,
        InProgress,
        Completed,
        Failed,
        Skipped
    }
}
