/*
 * Mutable per-schedule state kept by ContinuousJobs: whether the schedule is active, its last
 * status, wait and queue time, next run and running process.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class ContinuousJobInfo
    {
        public bool Active;
        public DateTimeOffset LastQueuedTime;
        public JobStatus LastStatus;
        public int LastWaitTime;
        public DateTimeOffset NextRunTime;
        public bool NextRunTimerProcessed;
        public long ProcessId;
        public ScheduledJob ScheduledJob;
    }
}
