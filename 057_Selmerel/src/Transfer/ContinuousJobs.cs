/*
 * Tracks continuous-run schedules by schedule task id and decides when each one is started again.
 * ProcessContinuousScheduleItems holds _Locker while it marks every entry inactive, then reads one
 * row per schedule and creates, reloads or updates the matching ContinuousJobInfo, recomputing
 * NextRunTime from the queued time plus an adaptive wait. RunQueuedContinuousItems runs after each
 * reader pass and on the ContinuousScheduleManager timer; it takes the same lock, picks due
 * entries in NextRunTime order and starts them through the scheduler. Entries absent from the
 * latest read stay in the dictionary but inactive, so they are not started.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    internal class ContinuousJobs<T> : ConcurrentDictionary<long, ContinuousJobInfo> where T:ScheduledJob
    {
        private readonly IServerComponentHost Host;
        private readonly ServerComponentJobScheduler<T> Scheduler;
        private readonly object _Locker = new object();

        public ContinuousJobs(IServerComponentHost host, ServerComponentJobScheduler<T> scheduler)
        {
            Host = host;
            Scheduler = scheduler;
        }

        /// <summary>
        /// Sets the next run to the queued time plus the wait, or to now plus the wait if that
        /// moment has already passed. Example: queued 10:00:00, wait 60 s and now 10:00:30 give
        /// 10:01:00; with now at 10:05:00 the result is 10:06:00. Resetting ProcessId and
        /// NextRunTimerProcessed makes the entry eligible again in ReadyToRun.
        /// </summary>
        private void UpdateNextRunTime(ContinuousJobInfo contJobInfo, int waitTime, DateTimeOffset lastQueuedTime)
        {
            var schedule = (RunContinuouslySchedule)contJobInfo.ScheduledJob.Schedule;
            var now = DateTimeOffset.Now;
            var queuedTimeLocal = lastQueuedTime.ToLocalTimeOffsetWithMinMaxCheck();
            var queuedTimePlusWait = queuedTimeLocal.AddSeconds(waitTime);

            var proposedRunTime = queuedTimePlusWait > now ? queuedTimePlusWait : now.AddSeconds(waitTime);

            if (!schedule.RunAllDay)
            {
                proposedRunTime = AdjustNextRunTimeForRange(schedule, proposedRunTime, now);
            }

            contJobInfo.NextRunTime = proposedRunTime;
            contJobInfo.ProcessId = 0;
            contJobInfo.NextRunTimerProcessed = false;
            // The unconverted queued time is stored so UpdateExistingContinuousJob can compare it
            // directly with the next value read.
            contJobInfo.LastQueuedTime = lastQueuedTime;
        }

        private DateTimeOffset AdjustNextRunTimeForRange(RunContinuouslySchedule schedule, DateTimeOffset proposedRunTime, DateTimeOffset now)
        {
            // Check if the proposed run time is within the range
            if (schedule.InRange(proposedRunTime))
            {
                return proposedRunTime;
            }

            // Get the range start and end times for the proposed run time
            var rangeTimes = schedule.ComputeRangeStartAndEndTime(proposedRunTime.ToUniversalTime());
            var rangeStartTime = rangeTimes[0];
            var rangeEndTime = rangeTimes[1];
            // A time before the range start moves to the start, and a time after the range end
            // moves to the next day's start. Example: with a range of 08:00 to 18:00, a proposed
            // 19:00 becomes 08:00 the next day.
            var proposedRunTimeAdjusted = proposedRunTime < rangeStartTime
                ? rangeStartTime
                : proposedRunTime > rangeEndTime ? rangeStartTime.AddDays(1) : proposedRunTime; // Ensure run time is within the range

            // Ensure the proposed run time is not earlier than the current time
            return proposedRunTimeAdjusted >= now ? proposedRunTimeAdjusted : now;
        }

        public void RunQueuedContinuousItems()
        {
            lock (_Locker)
            {
                // Due entries are started earliest NextRunTime first.
                foreach (var contJobInfo in this.Values.Where(ReadyToRun).OrderBy(item => item.NextRunTime).ToArray())
                {
                    // The flag is set before starting, so an entry is not started twice even when
                    // RunScheduledTask returns 0 or less. It stays blocked until a reader pass
                    // recomputes its next run in UpdateExistingContinuousJob.
                    contJobInfo.NextRunTimerProcessed = true;
                    var id = Scheduler.RunScheduledTask(contJobInfo.ScheduledJob);
                    if (id > 0)
                    {
                        contJobInfo.ProcessId = id;
                        contJobInfo.LastStatus = JobStatus.Running;
                    }
                }
            }
        }

        /// <summary>
        /// Rejects an entry when the host's pulse is suspended, the schedule is not continuous, the
        /// entry is inactive or already dispatched, or the last run was cancelled. It also rejects
        /// one that ended in errors when the schedule does not allow reruns. Otherwise the entry is
        /// ready once NextRunTime has passed and its last status is not running.
        /// </summary>
        private bool ReadyToRun(ContinuousJobInfo cji)
        {
            if (Host.IsPulseSuspended)
            {
                return false;
            }

            if (!(cji.ScheduledJob.Schedule is RunContinuouslySchedule))
            {
                return false;
            }

            var schedule = (RunContinuouslySchedule)cji.ScheduledJob.Schedule;

            if (!cji.Active || cji.NextRunTimerProcessed)
            {
                return false;
            }

            if (cji.LastStatus == JobStatus.InProgressErrors && !schedule.RerunAfterAbnormalJobTermination)
            {
                return false;
            }

            if (cji.LastStatus == JobStatus.InProgressCancelled)
            {
                return false;
            }

            return cji.NextRunTime <= DateTimeOffset.Now && !cji.LastStatus.IsRunning();
        }

        public void ProcessItem(T item)
        {
        }

        public void ProcessContinuousScheduleItems(IDataReader reader)
        {
            lock (_Locker)
            {
                MarkAllJobsAsInactive();

                while (reader.Read())
                {
                    var jobData = ReadJobDataFromReader(reader);
                    ProcessJobData(jobData);
                }
            }
            // Called after the lock is released; it takes _Locker again itself.
            RunQueuedContinuousItems();
        }

        private void MarkAllJobsAsInactive()
        {
            // Initialize every continuous job as inactive
            foreach (var item in Values)
            {
                item.Active = false;
            }
        }

        private JobDataFromReader ReadJobDataFromReader(IDataReader reader)
        {
            // Column ordinals: 0 schedule task id, 1 job create time, 2 schedule create time, 3
            // process id, 4 status, 5 total records, 7 queued time.
            long scheduleTaskId = reader.GetInt64(0);
            long processId = reader.GetInt64Safe(3);
            DateTime jobCreateDateTime = reader.GetDateTimeSafe(1);
            DateTime scheduleCreateDateTime = reader.GetDateTimeSafe(2);
            string status = reader.GetStringSafe(4);
            long totalRecords = reader.GetInt64Safe(5);
            DateTime queuedTime = reader.GetDateTimeSafe(6);
            var item6 = reader.GetDateTimeSafe(7);
            // Column 7 is treated as UTC. DateTime.MinValue is kept as DateTimeOffset.MinValue,
            // which CreateNewContinuousJob reads as never queued.
            var dateTimeOffsetQueueTime = item6 == DateTime.MinValue ? DateTimeOffset.MinValue : new DateTimeOffset(item6, TimeSpan.Zero);

            // Falls back to the schedule's create time when the job time is MinValue;
            // HasScheduleBeenUpdated compares this value to detect an edited schedule.
            DateTime jobCreateDateTimeActual = jobCreateDateTime == DateTime.MinValue ? scheduleCreateDateTime : jobCreateDateTime;

            return new JobDataFromReader
            {
                ScheduleTaskId = scheduleTaskId,
                JobId = processId,
                Status = status,
                TotalRecords = totalRecords,
                QueuedTime = dateTimeOffsetQueueTime,
                UpdateOrCreateDateTime = jobCreateDateTimeActual
            };
        }

        /// <summary>
        /// Unknown ids become new entries, and a changed update/create time reloads the schedule;
        /// otherwise only status and timing are refreshed.
        /// </summary>
        private void ProcessJobData(JobDataFromReader jobData)
        {
            if (!TryGetValue(jobData.ScheduleTaskId, out var existingJobInfo))
            {
                CreateNewContinuousJob(jobData);
            }
            else
            {
                if (HasScheduleBeenUpdated(existingJobInfo, jobData))
                {
                    HandleScheduleUpdate(existingJobInfo, jobData);
                }
                else
                {
                    UpdateExistingContinuousJob(existingJobInfo, jobData);
                }
            }
        }

        private void CreateNewContinuousJob(JobDataFromReader jobData)
        {
            var status = ParseJobStatus(jobData.Status);

            var contJobInfo = new ContinuousJobInfo
            {
                LastWaitTime = 0,
                ScheduledJob = LoadScheduledJob(jobData.ScheduleTaskId),
                Active = true,
                LastStatus = status,
                ProcessId = jobData.JobId
            };

            TryAdd(jobData.ScheduleTaskId, contJobInfo);
            contJobInfo.LastQueuedTime = jobData.QueuedTime;

            // A schedule that was never queued is due immediately. Otherwise the wait starts from
            // a LastWaitTime of 0, so the first wait is the schedule minimum, plus the increase
            // when no records were found.
            if (jobData.QueuedTime == DateTimeOffset.MinValue)
            {
                contJobInfo.NextRunTime = DateTimeOffset.Now;
                contJobInfo.NextRunTimerProcessed = false;
            }
            else
            {
                int waitTime = contJobInfo.LastWaitTime = GetWaitTime(jobData.TotalRecords, contJobInfo);
                UpdateNextRunTime(contJobInfo, waitTime, jobData.QueuedTime);
            }
        }

        /// <summary>
        /// Reloading the schedule resets the wait to its minimum and, unless the job is running,
        /// makes it due now.
        /// </summary>
        private void HandleScheduleUpdate(ContinuousJobInfo existingJobInfo, JobDataFromReader jobData)
        {
            existingJobInfo.ScheduledJob = LoadScheduledJob(jobData.ScheduleTaskId);
            var schedule = (RunContinuouslySchedule)existingJobInfo.ScheduledJob.Schedule;

            existingJobInfo.Active = true;
            var status = ParseJobStatus(jobData.Status);
            existingJobInfo.LastStatus = status;
            existingJobInfo.LastQueuedTime = jobData.QueuedTime;
            existingJobInfo.LastWaitTime = schedule.MinWaitForRerunInSeconds;

            if (!status.IsRunning())
            {
                existingJobInfo.NextRunTime = DateTimeOffset.Now;
                existingJobInfo.NextRunTimerProcessed = false;
            }
        }

        private void UpdateExistingContinuousJob(ContinuousJobInfo existingJobInfo, JobDataFromReader jobData)
        {
            existingJobInfo.LastStatus = ParseJobStatus(jobData.Status);
            existingJobInfo.Active = true;
            existingJobInfo.ProcessId = jobData.JobId;

            // The next run is recomputed only after the entry was dispatched or when a new queued
            // time arrives. Otherwise the existing NextRunTime stands, so repeated reads do not
            // push it back.
            if (existingJobInfo.NextRunTimerProcessed || existingJobInfo.LastQueuedTime != jobData.QueuedTime)
            {
                int waitTime = existingJobInfo.LastWaitTime = GetWaitTime(jobData.TotalRecords, existingJobInfo);
                UpdateNextRunTime(existingJobInfo, waitTime, jobData.QueuedTime);
            }
        }

        private bool HasScheduleBeenUpdated(ContinuousJobInfo existingJobInfo, JobDataFromReader jobData)
        {
            return jobData.UpdateOrCreateDateTime != existingJobInfo.ScheduledJob.UpdateOrCreateDate;
        }

        private static JobStatus ParseJobStatus(string status)
        {
            // A blank status counts as Completed, so the job is not treated as running.
            return string.IsNullOrWhiteSpace(status)
                ? JobStatus.Completed
                : (JobStatus)EnumProcessor.GetValueForDescription(typeof(JobStatus), status);
        }

        private int GetWaitTime(long totalRecords, ContinuousJobInfo cri)
        {
            var schedule = (RunContinuouslySchedule)cri.ScheduledJob.Schedule;
            // Backs off while runs find no records and resets once they do. Example: with minimum
            // 30, increase 15 and maximum 120, successive zero-record runs give 45, 60, 75 and so
            // on up to 120; a run with records gives 30.
            var waitTime = totalRecords == 0
                ? Math.Max(cri.LastWaitTime, schedule.MinWaitForRerunInSeconds) + schedule.IncreaseReruntWaitIfNoRecordsFoundInSeconds
                : schedule.MinWaitForRerunInSeconds;
            waitTime = Math.Min(waitTime, schedule.MaxRerunWaitInSeconds);
            return waitTime;
        }

        private ScheduledJob LoadScheduledJob(long scheduleTaskId) => new ScheduledJobTransferPersister(Host).Load(scheduleTaskId);

        private struct JobDataFromReader
        {
            public long ScheduleTaskId { get; set; }
            public long JobId { get; set; }
            public string Status { get; set; }
            public long TotalRecords { get; set; }
            public DateTimeOffset QueuedTime { get; set; }
            public DateTime UpdateOrCreateDateTime { get; set; }
        }
    }
}
