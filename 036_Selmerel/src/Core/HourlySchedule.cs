/*
 * Schedules runs by the hour, either every N hours at StartMinute past the hour or every N
 * minutes, optionally limited to the RangeStartHour to RangeEndHour window. GetNextTimerLocal
 * picks the mode from RunPerHourType and builds a first candidate from the last run and the
 * current time. It then advances that candidate until InRange accepts it. The hour mode also
 * aligns the candidate to a list of allowed hours built from the range and the interval, and the
 * detail text and verification branch on the same mode fields.
 */
namespace Selmerel.Core
{
    using Selmerel.Localization;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    [Serializable]
    public class HourlySchedule : Schedule
    {
        /// <summary>
        /// Gap between runs in the EveryNMinute mode; GetMultipleTimePerHourNextRun divides by it,
        /// and verification requires it to be at least 1 in that mode.
        /// </summary>
        [XmlAttribute]
        public int IntervalMinutes = 5;

        /// <summary>
        /// Gap between runs in the hour modes and the step of the allowed-hour list; verification
        /// checks the range 1 to 24 only for EveryNHour.
        /// </summary>
        [XmlAttribute]
        public int IntervalHours = 1;

        [XmlAttribute]
        public RunPerHourType RunPerHourType = RunPerHourType.EveryNHour;

        [XmlAttribute]
        public HourlyRunType HourlyRunType;

        /// <summary>
        /// Minute past the hour at which every hour-mode run is placed; verification requires 0 to
        /// 59.
        /// </summary>
        [XmlAttribute]
        public int StartMinute;

        public override string GetScheduleDetail()
        {
            // Once and EveryNHour share the hour-based text, and any other value, including
            // EveryNMinute, gets the minute-based text.
            return RunPerHourType switch
            {
                RunPerHourType.Once => FormatEveryNHourlyScheduleDetail(),
                RunPerHourType.EveryNHour => FormatEveryNHourlyScheduleDetail(),
                _ => FormatEveryNMinutesScheduleDetail(),
            };
        }

        private string FormatEveryNMinutesScheduleDetail()
        {
            // Any HourlyRunType other than EveryHour is treated as a range, and the text shows its
            // start and end hours.
            if (HourlyRunType != HourlyRunType.EveryHour)
            {
                return string.Format(Localizable.Strings.RunEveryP0MinutesWithRange, IntervalMinutes, RangeStartHour, RangeEndHour);
            }
            return string.Format(Localizable.Strings.RunEveryP0Minutes, IntervalMinutes);
        }

        private string FormatEveryNHourlyScheduleDetail()
        {
            if (HourlyRunType == HourlyRunType.EveryHour)
            {
                if (StartMinute != 0)
                {
                    return string.Format(SchedulerResources.RunEveryHourAt0MinutesPastTheHour, IntervalHours, StartMinute);
                }
                else
                {
                    return string.Format(Localizable.Strings.RunEveryP0Hours, IntervalHours);
                }
            }

            if (StartMinute != 0)
            {
                return string.Format(Localizable.Strings.RunEveryHourAt0MinutesPastTheHourWithRange, IntervalHours, StartMinute,
                    ConvertUtcHourToLocal(RangeStartHour), ConvertUtcHourToLocal(RangeEndHour));
            }

            return string.Format(Localizable.Strings.RunEveryP0HoursWithRange, IntervalHours, ConvertUtcHourToLocal(RangeStartHour), ConvertUtcHourToLocal(RangeEndHour));
        }

        public override bool InRange(DateTimeOffset nextRun)
        {
            // EveryHour accepts every moment, and only a range setting passes on to the base
            // class's check.
            return HourlyRunType == HourlyRunType.EveryHour || base.InRange(nextRun);
        }

        protected override DateTimeOffset GetNextTimerLocal(DateTimeOffset lastRun)
        {
            var now = GetCurrentTimeLocal();

            var timeToCheck = now;

            // Once follows the same path as EveryNHour, and any other RunPerHourType value falls
            // through and returns now unchanged.
            if (RunPerHourType == RunPerHourType.EveryNHour || RunPerHourType == RunPerHourType.Once)
            {
                timeToCheck = GetMultipleHourNextRun(lastRun, timeToCheck);

                // Adds one hour at a time until InRange accepts the candidate, and the minute set
                // to StartMinute stays put; with EveryHour the first candidate is accepted at
                // once.
                while (!InRange(timeToCheck))
                {
                    timeToCheck = timeToCheck.AddHours(1);
                }
            }
            else if (RunPerHourType == RunPerHourType.EveryNMinute)
            {
                timeToCheck = GetMultipleTimePerHourNextRun(lastRun, now);

                // Steps by the minute interval, so the run stays on the same grid of minutes as it
                // moves into the range.
                while (!InRange(timeToCheck))
                {
                    timeToCheck = timeToCheck.AddMinutes(IntervalMinutes);
                }
            }

            return timeToCheck;
        }

        /// <summary>
        /// Chooses a starting moment: with a last run it is now if lastRun plus the interval has
        /// already passed, otherwise that later moment; with no last run it is now, or one hour
        /// later once the current minute is past StartMinute.
        /// </summary>
        private DateTimeOffset GetMultipleHourNextRun(DateTimeOffset lastRun, DateTimeOffset now)
        {
            var retVal = now;

            if (lastRun != DateTimeOffset.MinValue)
            {
                if (lastRun.AddHours(IntervalHours) <= now)
                {
                    retVal = now;
                }
                else
                {
                    retVal = lastRun.AddHours(IntervalHours);
                    while (retVal <= lastRun)
                        retVal = retVal.AddHours(IntervalHours);
                }
            }
            else if (now.Minute > StartMinute)
            {
                retVal = now.AddHours(1);
            }

            // The range hours go through ConvertUtcHourToLocal first, so the allowed list holds
            // local hours that can be compared with retVal.Hour.
            var multiples = GetMultiplesOfRangeTime(ConvertUtcHourToLocal(RangeStartHour), ConvertUtcHourToLocal(RangeEndHour), IntervalHours);

            // For example, a local range from 8 to 17 every 3 hours allows 8, 11, 14 and 17, so a
            // candidate at 12:40 moves to 14:40 and then becomes 14:StartMinute.
            while (!multiples.Contains(retVal.Hour))
            {
                retVal = retVal.AddHours(1);
            }

            // Rebuilds the moment with the same date, hour and offset, but with StartMinute and
            // zero seconds.
            retVal = new DateTimeOffset(retVal.Year, retVal.Month, retVal.Day, retVal.Hour, StartMinute, 0, retVal.Offset);
            return retVal;
        }

        /// <summary>
        /// The count divides by the field IntervalHours while the step uses the parameter; the only
        /// caller passes the field, so the two are equal.
        /// </summary>
        private IEnumerable<int> GetMultiplesOfRangeTime(int startHour, int endHour, int intervalHours)
        {
            if (HourlyRunType == HourlyRunType.EveryHour)
            {
                // For example, with EveryHour and an interval of 5, Range(0, 23/5 + 1) gives 0, 5,
                // 10, 15 and 20.
                return Enumerable.Range(0, (23 / IntervalHours) + 1).Select(x => x * IntervalHours).Where(x => x <= 23);
            }
            if (endHour > startHour)
            {
                return Enumerable.Range(0, (endHour - startHour) / IntervalHours + 1).Select(x => startHour + x * intervalHours).Where(x => x <= endHour);
            }
            else
            {
                // When the range wraps past midnight, the hours are counted up from startHour
                // through midnight to endHour.
                return Enumerable.Range(0, ((endHour - startHour + 24) % 24) / IntervalHours + 1).Select(x => (startHour + x * intervalHours) % 24);
            }
        }


        /// <summary>
        /// On a first run, this returns the next multiple of the interval after the current minute
        /// with zero seconds; with a last run, it steps from lastRun by the interval until the
        /// result is strictly after now, keeping the last run's grid of minutes.
        /// </summary>
        private DateTimeOffset GetMultipleTimePerHourNextRun(DateTimeOffset lastRun, DateTimeOffset now)
        {
            if (lastRun == DateTimeOffset.MinValue)
            {
                // With an interval of 15, 10:07 gives (0 + 1) * 15 = 15, which is 10:15; 10:50
                // gives 60, which wraps to minute 0 of hour 10, and the next line adds the hour
                // back to reach 11:00.
                var time = new DateTimeOffset(now.Year, now.Month, now.Day, now.Hour, ((now.Minute / IntervalMinutes) + 1) * IntervalMinutes % 60, 0, now.Offset);
                return time.AddMinutes((now.Minute / IntervalMinutes + 1) * IntervalMinutes >= 60 ? 60 : 0);
            }

            var retVal = lastRun.AddMinutes(IntervalMinutes);
            while (retVal <= now)
                retVal = retVal.AddMinutes(IntervalMinutes);
            return retVal;
        }


        public override void Verify(VerificationContext context, int contextIndex = -1, object? contextType = null)
        {
            // Each failed check adds its own message, so several problems are reported together.
            if (StartMinute is < 0 or > 59)
                context.Messages.Add(new VerificationError(SchedulerResources.StartMinuteMustBeANumberBetween0And59,
                    SchedulerResources.ScheduleValidation));
            if (RunPerHourType == RunPerHourType.EveryNHour)
            {
                if (IntervalHours is < 1 or > 24)
                    context.Messages.Add(new VerificationError(SchedulerResources.IntervalHoursMustBeBetween1And24,
                    SchedulerResources.ScheduleValidation));
            }
            if (RunPerHourType == RunPerHourType.EveryNMinute && IntervalMinutes < 1)
                context.Messages.Add(new VerificationError("Interval minutes must be greater than zero.",
                    SchedulerResources.ScheduleValidation));
            // The hour range is checked only when DuringSpecifiedTimeRange is selected.
            if (HourlyRunType == HourlyRunType.DuringSpecifiedTimeRange)
                VerifyHourRange(context);
        }

    }
}
