/*
 * Carries two job counts: running jobs and queued jobs.
 */
namespace Selmerel.Core
{
    public class JobCountDTO
    {
        public long RunningJobs { get; set; }

        public long QueuedJobs { get; set; }
    }
}
