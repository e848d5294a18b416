/*
 * Schedules a job on one chosen weekday in a chosen week of the month (first to fourth, or last),
 * at StartTime's time of day, and only in MonthsToPerform when that list has entries.
 * GetNextTimerLocal asks GetNextRunTime for a target month. AddWeekOffset turns that month into a
 * date using GetFirstWeekdayOfMonth, and then the start time of day is added.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    /// <summary>
    /// Run monthly on daysOfTheWeek ex. 4th Thursday of every month at 8 am
    /// </summary>
    [Serializable]
    public class MonthlyScheduleWeekdayOfMonth : MonthlyScheduleBase
    {
        ///First, Second, Third, Fourth, Last
        [XmlAttribute]
        public WeekOfMonth WeekOffset { get; set; }

        ///Monday, Tuesday...
        [XmlAttribute]
        public DayOfWeek Weekday { get; set; }

        public MonthlyScheduleWeekdayOfMonth()
        {
        }

        public MonthlyScheduleWeekdayOfMonth(MonthlyScheduleBase schedule) : base(schedule) { }

        public override string GetScheduleDetail()
        {
            string formattedString = SchedulerResources.Run01Of2At3;
            // The arguments fill the resource's placeholders in order: week offset, weekday, the
            // months text, then the start time formatted with Schedule.TimeFormat.
            return string.Format(formattedString, WeekOffset, Weekday, GetMonthString(), @StartTime.ToString(Schedule.TimeFormat));
        }

        public bool IsLastWeekdayOfMonth(DateTime dateTime)
        {
            // True when no later date with the same weekday fits in the month: day 25 of a 31-day
            // month gives 32 > 31, so true, while day 24 gives 31 > 31, so false.
            return dateTime.Day + 7 > DateTime.DaysInMonth(dateTime.Year, dateTime.Month);
        }

        public WeekOfMonth GetWeekOfMonth(DateTime dateTime)
        {
            var day = dateTime.Day;
            var dayWeek = ((day - 1) % 7) + 1;
            // Days 1–7 give week 1 and days 8–14 give week 2; days 29–31 give 5, which the next
            // line caps to 4.
            var weekNumber = ((day - dayWeek) / 7) + 1;

            if (weekNumber > 4) weekNumber = 4;

            return (WeekOfMonth)weekNumber;
        }

        public int GetFirstWeekdayOfMonth(DateTimeOffset dateTime, DayOfWeek desiredDayOfWeek)
        {
            var firstDayOfMonth = new DateTimeOffset(dateTime.Year, dateTime.Month, 1, 0, 0, 0, dateTime.Offset);

            var firstDayOfWeek = firstDayOfMonth.DayOfWeek;
            // This is negative when the wanted weekday falls earlier in the week than the 1st, and
            // adding 7 wraps it. For a month starting on Wednesday with Monday wanted, -2 becomes
            // 5 days added, so day 6 is returned.
            var daysToAdd = (int)desiredDayOfWeek - (int)firstDayOfWeek;
            if (daysToAdd >= 0)
            {
                return firstDayOfMonth.AddDays(daysToAdd).Day;
            }

            return firstDayOfMonth.AddDays(7 + daysToAdd).Day;
        }

        protected override DateTimeOffset GetNextTimerLocal(DateTimeOffset lastRun)
        {
            var nextTimer = GetNextRunTime(lastRun);

            // When the time worked out from lastRun is already past, it is recomputed with the
            // current time as reference, which skips the current month.
            if (nextTimer < GetCurrentTimeLocal())
            {
                nextTimer = GetNextRunTime(GetCurrentTimeLocal());
            }

            return nextTimer;
        }

        private DateTimeOffset GetNextRunTime(DateTimeOffset referenceDate)
        {
            var currentTime = GetCurrentTimeLocal();
            // The search always starts at the 1st of the current month; referenceDate only decides
            // whether that month is skipped, and only its month number is compared.
            var nextTimer = new DateTimeOffset(currentTime.Year, currentTime.Month, 1, 0, 0, 0, currentTime.Offset);
            if (referenceDate != DateTimeOffset.MinValue && currentTime.Month == referenceDate.Month)
            {
                nextTimer = nextTimer.AddMonths(1); //check the next month
            }

            if (MonthsToPerform.Any())
            {
                while (!MonthsToPerform.Contains(nextTimer.Month))
                {
                    nextTimer = nextTimer.AddMonths(1);
                }
            }

            return AddWeekOffset(nextTimer).Date + StartTime.TimeOfDay;
        }

        private DateTimeOffset AddWeekOffset(DateTimeOffset nextTimer)
        {
            var dayOfMonth = GetFirstWeekdayOfMonth(nextTimer, Weekday);

            switch (WeekOffset)
            {
                case WeekOfMonth.Last:
                    // Last takes the fifth occurrence when it fits, else the fourth. If the first
                    // Monday is day 2 of a 31-day month, 2 + 28 = 30 fits; if it is day 4, 32 >
                    // 31, so day 25 is used.
                    if (dayOfMonth + 28 <= DateTime.DaysInMonth(nextTimer.Year, nextTimer.Month))
                    {
                        return nextTimer.AddDays(dayOfMonth - 1 + 28);
                    }
                    else
                    {
                        return nextTimer.AddDays(dayOfMonth - 1 + 21);
                    }
                case WeekOfMonth.First:
                    return nextTimer.AddDays(dayOfMonth - 1);
                case WeekOfMonth.Second:
                    return nextTimer.AddDays(dayOfMonth - 1 + 7);
                case WeekOfMonth.Third:
                    return nextTimer.AddDays(dayOfMonth - 1 + 14);
                case WeekOfMonth.Fourth:
                    return nextTimer.AddDays(dayOfMonth - 1 + 21);
                default:
                    throw new CPException(string.Format(SchedulerResources.InvalidWeekOffsetInMonthlySchedule0, WeekOffset));
            }
        }
    }
}
