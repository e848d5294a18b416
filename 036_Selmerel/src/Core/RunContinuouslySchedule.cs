/*
 * Schedules a job to start again soon after each run, optionally only inside the
 * RangeStartHour–RangeEndHour window of the day. GetNextRunTime spaces reruns from the current
 * next time using the min, max and no-records wait settings. AdjustNextRunTimeInRange then pushes
 * a time outside the window to the window's next start. Now is a cached UTC clock that these
 * calculations share.
 */
using System;
using System.Xml.Serialization;
using System.Text.Json.Serialization;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    /// <summary>
    /// Run a job continuously within a configurable period of time.  Waits for existing run to complete, or waits a set time before restarting job.
    /// Used for catch-up mode.
    /// </summary>
    [Serializable]
    public class RunContinuouslySchedule : Schedule
    {
        public bool RunAllDay { get; set; } = true;
        public bool RerunWhenCompleted { get; set; }
        public int MinWaitForRerunInSeconds { get; set; } = 5;
        public int IncreaseReruntWaitIfNoRecordsFoundInSeconds { get; set; }
        public int MaxRerunWaitInSeconds { get; set; } = 30;
        public bool RerunAfterAbnormalJobTermination { get; set; }

        public RunContinuouslySchedule() { }

        /// <summary>
        /// Copies only the settings declared in this class.
        /// </summary>
        public RunContinuouslySchedule(RunContinuouslySchedule schedule)
        {
            RunAllDay = schedule.RunAllDay;
            RerunWhenCompleted = schedule.RerunWhenCompleted;
            MinWaitForRerunInSeconds = schedule.MinWaitForRerunInSeconds;
            IncreaseReruntWaitIfNoRecordsFoundInSeconds = schedule.IncreaseReruntWaitIfNoRecordsFoundInSeconds;
            MaxRerunWaitInSeconds = schedule.MaxRerunWaitInSeconds;
            RerunAfterAbnormalJobTermination = schedule.RerunAfterAbnormalJobTermination;
        }

        public override string Detail
        {
            get
            {
                return Strings.RunContinuously;
            }
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // The hour range is checked only when runs are limited to part of the day.
            if (!RunAllDay)
            {
                VerifyHourRange(context);
            }

            if (MinWaitForRerunInSeconds < 0)
            {
                context.AddMessage(Messages.MinimumWaitMustBeGreaterThanOrEqualToZeroSeconds.Text);
            }

            if (MaxRerunWaitInSeconds < 0)
            {
                context.AddMessage(Messages.MaximumWaitMustBeGreaterThanOrEqualToZeroSeconds.Text);
            }

            if (IncreaseReruntWaitIfNoRecordsFoundInSeconds < 0)
            {
                context.AddMessage(Messages.WaitTimeIncreaseMustBeGreaterThanOrEqualToZeroSeconds.Text);
            }
        }

        DateTime? _now;
        [XmlIgnore, JsonIgnore, Newtonsoft.Json.JsonIgnore]
        public DateTime Now
        {
            get
            {
                // Reads within 100 ms reuse the cached value; a value set by hand is kept until
                // real UTC time is more than 100 ms past it.
                if (!_now.HasValue || (DateTime.UtcNow - _now.Value).TotalMilliseconds > 100)
                {
                    _now = DateTime.UtcNow;
                }
                return _now.Value;
            }
            set
            {
                _now = value;
            }
        }

        protected override DateTimeOffset GetNextTimerLocal(DateTimeOffset lastRun)
        {
            // lastRun is not used; the next time is the current UTC time, moved into the hour
            // window when needed.
            return AdjustNextRunTimeInRange(DateTimeOffset.UtcNow);
        }

        private DateTimeOffset GetLatestInRange(DateTimeOffset nextRunTime)
        {
            TimeSpan startHourSpan = TimeSpan.FromHours(RangeStartHour);
            TimeSpan endHourSpan = TimeSpan.FromHours(RangeEndHour);
            if (nextRunTime.TimeOfDay >= startHourSpan && nextRunTime.TimeOfDay <= endHourSpan)
                return nextRunTime;
            if (nextRunTime.TimeOfDay < startHourSpan)
                return nextRunTime.Add(startHourSpan - nextRunTime.TimeOfDay);
            // Past the window's end, the run moves to the window start on the next day. With a
            // window of 8–17, 06:30 becomes 08:00 the same day and 18:00 becomes 08:00 the next
            // day.
            return new DateTimeOffset(nextRunTime.AddDays(1).Date + startHourSpan, nextRunTime.Offset);
        }

        public DateTimeOffset GetNextRunTime(DateTimeOffset currentNextRunTime, int totalRecordsWritten)
        {
            var diff = (currentNextRunTime - (DateTimeOffset)Now).TotalSeconds;

            if (totalRecordsWritten == 0)
            {
                diff += IncreaseReruntWaitIfNoRecordsFoundInSeconds;
            }

            diff = Math.Min(diff, MaxRerunWaitInSeconds);
            // Max is applied before min, so the minimum wins when it is larger than the maximum.
            // For example, with the next time 3 s ago, no records, an increase of 10, min 5 and
            // max 30, the wait is -3 + 10 = 7 seconds.
            diff = Math.Max(diff, MinWaitForRerunInSeconds);

            // A next time in the past is counted from Now, while a future one gets the wait added
            // on top. A next time 20 s ahead with 5 records written therefore becomes 40 s from
            // now.
            return currentNextRunTime < (DateTimeOffset)Now ? Now.AddSeconds(diff) : currentNextRunTime.AddSeconds(diff);
        }

        public DateTimeOffset AdjustNextRunTimeInRange(DateTimeOffset nextRunTime)
        {
            // The window check and the moved time both use UTC, so a moved result is in UTC while
            // an unmoved one keeps its own offset.
            return RunAllDay == false && !InRange(nextRunTime.ToUniversalTime()) ? GetLatestInRange(nextRunTime.ToUniversalTime()) : nextRunTime;
        }

        public override string GetScheduleDetail()
        {
            return Detail;
        }
    }
}
