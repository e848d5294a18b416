/*
 * Carries the job affected by a scheduler change to event handlers.
 */
using System;

namespace Selmerel.Scheduler
{
    public class ScheduleItemEventArgs<T> : EventArgs
    {
        public ScheduleItemEventArgs(T job)
        {
            Job = job;
        }

        public T Job { get; set; }
    }
}
