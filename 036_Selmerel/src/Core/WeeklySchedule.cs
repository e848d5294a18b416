using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    /// <summary>
    /// Schedule for running every week
    /// </summary>
    [Serializable]
    public class WeeklySchedule : Schedule
    {
        #region Scheduler Fields

        public List<DayOfWeek> DaysToPerform = new List<DayOfWeek>();
        public DateTimeOffset StartTime = GetCurrentTimeLocal();

        #endregion

        #region Schedule Overrides

        public WeeklySchedule(WeeklySchedule schedule)
        {
            // Copies the days and the start time.
            foreach (var day in schedule.DaysToPerform)
                DaysToPerform.Add(day);
            StartTime = schedule.StartTime;
        }

        public WeeklySchedule()
        {
        }

        /// <summary>
        /// Returns a string describing the schedule
        /// </summary>
        public override string GetScheduleDetail()
        {
            var days = string.Empty;
            if (DaysToPerform.Count == 1)
                days = DaysToPerform[0].ToString();
            else
            {
                // Sorted Sunday first. Two days read as "Monday, and Friday", and an empty list
                // gives an empty string.
                var sortedDays = DaysToPerform.OrderBy(day => (Int32)day).ToList();
                for (int i = 0; i < sortedDays.Count; i++)
                {
                    if (i == sortedDays.Count - 1)
                        days += ", and ";
                    else if (i > 0)
                        days += ", ";

                    days += sortedDays[i];
                }
            }

            return ($"Weekly: Run weekly on {days} start at {StartTime.ToString(TimeFormat)}");
        }

        protected override DateTimeOffset GetNextTimerLocal(DateTimeOffset lastRun)
        {
            var currentTime = GetCurrentTimeLocal();
            var nextTimer = currentTime;

            //if it's the first time running, make sure the next run time is greater than the current time
            if (lastRun == DateTimeOffset.MinValue)
            {
                // On the first run, if today's start time has passed, the run moves to tomorrow.
                var nextTimerTime = nextTimer.Date + StartTime.TimeOfDay;
                if (nextTimerTime < currentTime)
                    nextTimer = nextTimer.AddDays(1);
            }
            else if (currentTime < lastRun.AddDays(1))
            {
                //make sure it's a day from last runtime
                nextTimer = lastRun.AddDays(1);
            }

            if (!DaysToPerform.Any())
            {
                // Side effect: an empty list gets the computed day, so later calls repeat on that
                // weekday and Verify no longer reports it.
                DaysToPerform.Add(nextTimer.DayOfWeek);
                return nextTimer.Date + StartTime.TimeOfDay;
            }

            //check for the next day that was selected on the days to perform
            while (!DaysToPerform.Contains(nextTimer.DayOfWeek))
            {
                nextTimer = nextTimer.AddDays(1);
            }

            // Only the time of day of StartTime is used.
            return nextTimer.Date + StartTime.TimeOfDay;
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            if (!DaysToPerform.Any())
            {
                context.Messages.Add(new VerificationError(SchedulerResources.YouMustSelectAtLeastOneDay,
                                                    SchedulerResources.ScheduleValidation));
            }
        }

        #endregion
    }
}
