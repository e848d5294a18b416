/*
 * Defines three daily variants: every day, every N days and weekdays only. They share a start time
 * and GetTimer, which picks the day of the next run from the last run, or from now on a first run.
 * GetTimer then pins that day to StartTime's time of day and never returns a moment before
 * StartTime. The weekday variant moves GetTimer's result past Saturday and Sunday, and the
 * XmlInclude attributes let an XML serializer write and read whichever variant a base-typed field
 * holds.
 */
namespace Selmerel.Core
{
    using Selmerel.Localization;
    using System;
    using System.Xml.Serialization;

    [XmlInclude(typeof(DailyScheduleEveryDay))]
    [XmlInclude(typeof(DailyScheduleEveryNDays))]
    [XmlInclude(typeof(DailyScheduleWeekdays))]
    [Serializable]
    public abstract class DailyScheduleBase : Schedule
    {
        /// <summary>
        /// The date part is the earliest allowed run, because GetTimer steps forward while it is
        /// before it, and the time-of-day part is the daily run time.
        /// </summary>
        public DateTimeOffset StartTime { get; set; } = GetCurrentTimeLocal();

        protected DailyScheduleBase()
        {
        }

        /// <summary>
        /// With a last run, the candidate is lastRun plus valueForN days, or now if that moment has
        /// already passed. For example, with N 3, a last run Monday 09:00 and now Tuesday 10:00,
        /// the candidate is Thursday, which is then set to StartTime's clock time.
        /// </summary>
        protected DateTimeOffset GetTimer(DateTimeOffset lastRun, int valueForN)
        {
            var currentTime = GetCurrentTimeLocal();
            var timerToCheck = currentTime;

            // Get local time for comparison
            var localLastRun = lastRun == DateTimeOffset.MinValue
                ? DateTimeOffset.MinValue
                : lastRun.ToLocalTime();

            if (localLastRun == DateTimeOffset.MinValue)
            {
                // On a first run, today is used if StartTime's time of day is still ahead or
                // equal, otherwise valueForN days later.
                if (currentTime.TimeOfDay > StartTime.TimeOfDay)
                {
                    timerToCheck = timerToCheck.AddDays(valueForN);
                }
            }
            else if (currentTime < localLastRun.AddDays(valueForN))
            {
                timerToCheck = localLastRun.AddDays(valueForN);
            }

            timerToCheck = timerToCheck.ToLocalTime();

            // Set to the start time of that day
            var strDate = timerToCheck.Date + StartTime.TimeOfDay;
            timerToCheck = strDate;

            // Steps forward one whole day at a time, so a start date in the future holds off every
            // run until that date.
            while (timerToCheck < StartTime)
            {
                timerToCheck = timerToCheck.AddDays(1);
            }


            return timerToCheck;
        }
    }


    [Serializable]
    public class DailyScheduleEveryDay : DailyScheduleBase
    {
        public override string GetScheduleDetail()
        {
            return
                string.Format(SchedulerResources.RunEveryDayAt0, StartTime.ToString(TimeFormat) + ", starting " + StartTime.ToString(DateFormat));
        }

        protected override DateTimeOffset GetNextTimerLocal(DateTimeOffset lastRun)
        {
            // Every day is the N-days rule with N fixed at 1.
            return GetTimer(lastRun, 1);
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object? contextType = null)
        {
            // The DateTimeOffset is compared with a DateTime, which converts implicitly as local
            // time, and any start before 1900 adds an error.
            if (StartTime < new DateTime(1900, 1, 1))
            {
                context.Messages.Add(new VerificationError(Localizable.Strings.DailyScheduleEveryDayInvalidStartTime,
                    Localizable.Messages.StartDateMustComeAfter1900.Text));
            }
        }
    }

    [Serializable]
    public class DailyScheduleEveryNDays : DailyScheduleBase
    {
        [XmlAttribute]
        public int ValueForN { get; set; }

        public override string GetScheduleDetail()
        {
            return string.Format(SchedulerResources.RunOnceEvery0DaysAt1, ValueForN,
                StartTime.ToString(TimeFormat), StartTime.ToString(DateFormat));
        }

        protected override DateTimeOffset GetNextTimerLocal(DateTimeOffset lastRun)
        {
            // ValueForN goes to GetTimer unchanged, so the gap in days is exactly the stored
            // value.
            return GetTimer(lastRun, ValueForN);
        }


        public override void Verify(VerificationContext context, int contextIndex = -1, object? contextType = null)
        {
            // Values outside 1 to 365 add an error that carries the rejected number.
            if (ValueForN is < 1 or > 365)
                context.Messages.Add(new VerificationError(
                    string.Format(SchedulerResources.NumberOfDaysMustBeBetween1And31, ValueForN),
                    SchedulerResources.ScheduleValidation));
        }
    }


    [Serializable]
    public class DailyScheduleWeekdays : DailyScheduleBase
    {
        public override string GetScheduleDetail()
        {
            return string.Format(SchedulerResources.RunWeekdaysAt0, StartTime.ToString(TimeFormat), StartTime.ToString(DateFormat));
        }

        private bool IsWeekday(DayOfWeek dow)
        {
            return !(dow == DayOfWeek.Sunday || dow == DayOfWeek.Saturday);
        }

        protected override DateTimeOffset GetNextTimerLocal(DateTimeOffset lastRun)
        {
            // Starts from the every-day result and adds a day at a time until it reaches Monday to
            // Friday, keeping the clock time, so a Saturday candidate becomes Monday.
            var retVal = GetTimer(lastRun, 1);

            while (!IsWeekday(retVal.DayOfWeek))
            {
                retVal = retVal.AddDays(1);
            }

            return retVal;
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object? contextType = null)
        {
        }
    }
}
