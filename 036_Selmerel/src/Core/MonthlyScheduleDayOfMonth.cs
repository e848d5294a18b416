/*
 * Runs once on a fixed day of the month, in the chosen months, at StartTime's time of day.
 * GetNextTimerLocal reads the current time from TimeProvider and picks a month: this one, or the
 * next once the day has passed or the last run fell in this month. It clamps the day to that
 * month's length with GetNextValidDayOfMonth, skips months not in MonthsToPerform, and adds the
 * time of day last. Verify adds a day-range check to the base month check.
 */
namespace Selmerel.Core
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class MonthlyScheduleDayOfMonth : MonthlyScheduleBase
    {
        public MonthlyScheduleDayOfMonth()
        {
        }

        public MonthlyScheduleDayOfMonth(MonthlyScheduleBase schedule) : base(schedule)
        {
        }

        [XmlAttribute]
        public int DayOfMonth = 1;

        public override string GetScheduleDetail()
        {
            var dayString = GetOrdinal(DayOfMonth);
            var monthString = GetMonthString();

            return string.Format(SchedulerResources.Run0On12DayOfMonthAt3, DayOfMonth, dayString, monthString, StartTime.ToString(TimeFormat));
        }

        protected override DateTimeOffset GetNextTimerLocal(DateTimeOffset lastRun)
        {
            var now = TimeProvider.GetCurrentTimeWithOffset();

            var nextRunTimer = now;

            // Handle first run
            if (lastRun == DateTimeOffset.MinValue)
            {
                // For example, with day 31, a StartTime of 09:00 and now 30 April 10:00, the
                // clamped day is 30 and its time has passed, so the run moves to May and then to
                // 31 May.
                if (now.Day > DayOfMonth || (now.Day == GetNextValidDayOfMonth(DayOfMonth, nextRunTimer) && now.TimeOfDay > StartTime.TimeOfDay))
                {
                    nextRunTimer = now.Date.AddMonths(1);
                }
                var date = new DateTime(nextRunTimer.Year, nextRunTimer.Month, GetNextValidDayOfMonth(DayOfMonth, nextRunTimer));
                nextRunTimer = new DateTimeOffset(date, now.Offset);
            }

            // Handle last run in same month of current time. Then we should add to next month and recalculate day of month
            else if (lastRun.Month == now.Month)
            {
                // Only the year and month of this moment are used, because the day is rebuilt from
                // the clamped DayOfMonth.
                nextRunTimer = now.AddMonths(1);
                var date = new DateTime(nextRunTimer.Year, nextRunTimer.Month, GetNextValidDayOfMonth(DayOfMonth, nextRunTimer));
                nextRunTimer = new DateTimeOffset(date, now.Offset);
            }
            else
            {
                // A last run in any other month schedules this month's clamped day, whether or not
                // that day has already passed.
                var date = new DateTime(now.Year, now.Month, GetNextValidDayOfMonth(DayOfMonth, now));
                nextRunTimer = new DateTimeOffset(date, now.Offset);
            }

            // Loop through months until we find one we're supposed to run in!
            while (MonthsToPerform.Count > 0 && !MonthsToPerform.Contains(nextRunTimer.Month))
            {
                nextRunTimer = nextRunTimer.AddMonths(1);
                var date = new DateTime(nextRunTimer.Year, nextRunTimer.Month, GetNextValidDayOfMonth(DayOfMonth, nextRunTimer));
                nextRunTimer = new DateTimeOffset(date, nextRunTimer.Offset);
            }

            // Set time of day
            nextRunTimer += StartTime.TimeOfDay;

            return nextRunTimer;
        }

        private int GetNextValidDayOfMonth(int dayToSet, DateTimeOffset currentNextRunTimer)
        {
            // For example, day 31 in February 2024 gives 29.
            return Math.Min(dayToSet, DateTime.DaysInMonth(currentNextRunTimer.Year, currentNextRunTimer.Month));
        }


        public override void Verify(VerificationContext context, int contextIndex = -1, object? contextType = null)
        {
            // The base month check runs first, so a missing month and a bad day can both be
            // reported.
            base.Verify(context, contextIndex, contextType);
            if (DayOfMonth is < 1 or > 31)
                context.Messages.Add(new VerificationError(SchedulerResources.NumberOfDaysMustBeBetween1And31,
                    SchedulerResources.ScheduleValidation));
        }
    }
}
