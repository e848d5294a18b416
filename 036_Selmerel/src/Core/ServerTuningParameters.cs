/*
 * Tuning values for the trace writer, job manager, file drop, scheduler and job info cache. Only
 * the buffer size, job manager pulse count and poll threshold have defaults; the other values
 * start at zero.
 */
namespace Selmerel.Core
{
    public class ServerTuningParameters
    {
        public int TraceWriterMaxLacencyMiliseconds { get; set; }

        public int TraceWriterBufferSize { get; set; } = 1000;
        public int JobManagerPulseCount { get; set; } = 1;
        /// <summary>
        /// 10000 milliseconds is a 10 second ceiling.
        /// </summary>
        public int JobManagerMaxPollThresholdMiliseconds { get; set; } = 10000;

        public int FileDropPulseCount { get; set; }
        public int FileDropMaxPollThreshold { get; set; }

        public int SchedulerPulseCount { get; set; }
        public int JobInfoShortCacheRefreshMiliseconds { get; set; }

        public int JobInfoShortCacheIdleRemoveMiliseconds { get; set; }
    }
}
