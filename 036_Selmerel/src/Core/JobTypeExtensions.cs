/*
 * Adds an IsScheduled check that is true only for the Scheduled job type.
 */
using Selmerel.DataTransfer;

namespace Selmerel.Core;

public static class JobTypeExtensions
{
    public static bool IsScheduled(this ProfileAndQualityJobType jobType)
    {
        return jobType == ProfileAndQualityJobType.Scheduled;
    }
}
