/*
 * Holds what the monthly variants share: the month numbers to run in, a start time and the text
 * that names the chosen months. GetMonthString turns the numbers into names in calendar order, or
 * into a single every-month phrase when all twelve are present. Verify requires at least one
 * month, and the copy constructor lets one variant be built from another.
 */
namespace Selmerel.Core
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [XmlInclude(typeof(MonthlyScheduleDayOfMonth))]
    [XmlInclude(typeof(MonthlyScheduleWeekdayOfMonth))]
    [KnownType(typeof(MonthlyScheduleDayOfMonth))]
    [KnownType(typeof(MonthlyScheduleWeekdayOfMonth))]
    [Serializable]
    public abstract class MonthlyScheduleBase : Schedule
    {
        public List<int> MonthsToPerform = new List<int>();
        public DateTimeOffset StartTime = GetCurrentTimeLocal();

        /// <summary>
        /// Copies only StartTime and Name, so MonthsToPerform starts as a new empty list.
        /// </summary>
        protected MonthlyScheduleBase(MonthlyScheduleBase schedule)
        {
            StartTime = schedule.StartTime;
            Name = schedule.Name;
        }

        protected MonthlyScheduleBase()
        {
        }

        protected string[] GetMonths()
        {
            // Entry 0 is empty so that month numbers 1 to 12 index their names directly.
            return new string[] { string.Empty, SchedulerResources.Jan, SchedulerResources.Feb, SchedulerResources.Mar, SchedulerResources.Apr, SchedulerResources.May, SchedulerResources.Jun, SchedulerResources.Jul, SchedulerResources.Aug, SchedulerResources.Sep, SchedulerResources.Oct, SchedulerResources.Nov, SchedulerResources.Dec };
        }

        protected string GetMonthString()
        {
            var months = GetMonths();
            // Adding the months to a SortedList puts them in order, and a month listed twice makes
            // Add throw an ArgumentException.
            var monthsToPerform = new SortedList<int, int>();
            foreach (var month in MonthsToPerform)
            {
                monthsToPerform.Add(month, month);
            }

            var monthString = string.Empty;

            // Twelve distinct entries print the every-month phrase, and one entry is looked up by
            // its number; with no entries the loop adds nothing and the result is an empty string.
            if (monthsToPerform.Count == 12)
            {
                monthString = SchedulerResources.EveryMonth;
            }
            else if (monthsToPerform.Count == 1)
            {
                monthString = months[monthsToPerform.Keys[0]];
            }
            else
            {
                // Only keys 1 to 12 are printed in the list form; for example, {3, 1} gives the
                // name for 1, a comma, then the name for 3.
                for (var i = 1; i <= 12; i++)
                {
                    if (monthsToPerform.IndexOfKey(i) >= 0)
                    {
                        if (monthString.Length > 0)
                        {
                            monthString += ", ";
                        }

                        monthString += months[monthsToPerform[i]];
                    }
                }
            }

            return monthString;
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object? contextType = null)
        {
            if (MonthsToPerform.Count == 0)
                context.Messages.Add(new VerificationError(SchedulerResources.YouMustSelectAtLeastOneMonth,
                    SchedulerResources.ScheduleValidation));
        }
    }
}
