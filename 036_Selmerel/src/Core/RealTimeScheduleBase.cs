using System;

namespace Selmerel.Core
{
    /// <summary>
    /// Represents base class for continuous/realtime schedules
    /// </summary>
    public abstract class RealTimeScheduleBase : Schedule
    {
        /// <summary>
        /// How the job will start when task scheduler starts on a machine.
        /// </summary>
        /// <value>The startup type.</value>
        public RealTimeJobStartupType StartType { get; set; }

        /// <summary>
        /// Should auto start the job when the whole machine restarts.
        /// </summary>
        /// <value><c>true</c> if [manually stopped]; otherwise, <c>false</c>.</value>
        public bool ManuallyStopped { get; set; }

        /// <summary>
        /// If set to true, will start a new transaction for a job.
        /// </summary>
        /// <value><c>true</c> if [use transaction]; otherwise, <c>false</c>.</value>
        public bool UseTransaction { get; set; }

        /// <summary>
        /// Id of the event listener
        /// </summary>
        public long EventListenerId { get; set; }

        /// <summary>
        /// Only used for real time jobs.
        /// Indicates number of concurrent processes that can use this schedule
        /// </summary>
        public int MaxConcurrentProcesses { get; set; } = 1;

        protected override DateTimeOffset GetNextTimerLocal(DateTimeOffset lastRun)
        {
            // Automatic jobs that have never run are due at once. Every other case is pushed a
            // century out, so those jobs are not started by the timer.
            if (lastRun == DateTimeOffset.MinValue && StartType == RealTimeJobStartupType.Automatic)
            {
                return GetCurrentTimeLocal();
            }

            return GetCurrentTimeLocal().AddYears(100);
        }

        /// <summary>
        /// No settings are checked here, so range hours and the concurrency count are not validated
        /// for real-time schedules.
        /// </summary>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {

        }
    }
}
