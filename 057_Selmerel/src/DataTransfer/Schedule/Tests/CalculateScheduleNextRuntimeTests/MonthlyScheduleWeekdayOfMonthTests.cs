/*
 * Tests MonthlyScheduleWeekdayOfMonth.CalculateNextTimerUtc for schedules set by WeekOffset and
 * Weekday. Each test takes the first occurrence of the weekday from the schedule's own
 * GetFirstWeekdayOfMonth, which returns a day number. It adds whole weeks to reach the target
 * occurrence, then builds the expected local time and converts it to UTC. StartTime is the clock
 * snapshot from Setup, so whether this month's occurrence has passed depends on when the tests
 * run. Results pass on an exact match or when they are less than _delayTolerance seconds away.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using Selmerel.Core;

namespace Selmerel.DataTransfer.Schedule.Tests.CalculateScheduleNextRuntimeTests;

[TestClass]
public class MonthlyScheduleWeekdayOfMonthTests
{
    private MonthlyScheduleWeekdayOfMonth _schedule;
    private DateTime _currentTime;
    /// <summary>
    /// Static and reassigned in every Setup, so all test instances share it.
    /// </summary>
    public static ICurrentTimeProvider TimeProvider;

    [TestInitialize]
    public void Setup()
    {
        _schedule = new MonthlyScheduleWeekdayOfMonth();
        TimeProvider = new CurrentTimeProvider();
        _currentTime = TimeProvider.GetCurrentTime();
    }

    [TestMethod]
    public void GetTimer_FirstRun_BeforeWeekday_SchedulesForThisMonth()
    {
        _schedule.WeekOffset = WeekOfMonth.Second;
        _schedule.Weekday = DayOfWeek.Monday;
        _schedule.StartTime = _currentTime;

        var firstRun = DateTimeOffset.MinValue;
        // GetFirstWeekdayOfMonth returns a day number; WeekOffset Second is a week after it.
        var firstWeekday = _schedule.GetFirstWeekdayOfMonth(_currentTime, DayOfWeek.Monday) + 7;

        DateTime expectedTime;
        // Once the current day is past that Monday, or it is that day and the start time (now) has
        // passed, the expected run moves to the first Monday of next month.
        if (_currentTime.Day > firstWeekday || (_currentTime.Day == firstWeekday && _currentTime.TimeOfDay >= _schedule.StartTime.TimeOfDay))
        {
            var nextMonth = _currentTime.AddMonths(1);
            // The same rule one month on: if next month's first Monday is the 3rd, the expected
            // run is on the 10th.
            var nextMonthFirstWeekday = _schedule.GetFirstWeekdayOfMonth(nextMonth, DayOfWeek.Monday) + 7;
            expectedTime = new DateTime(nextMonth.Year, nextMonth.Month, nextMonthFirstWeekday, _schedule.StartTime.Hour, _schedule.StartTime.Minute, _schedule.StartTime.Second).ToUniversalTime();
        }
        else
        {
            expectedTime = new DateTime(_currentTime.Year, _currentTime.Month, firstWeekday, _schedule.StartTime.Hour, _schedule.StartTime.Minute, _schedule.StartTime.Second).ToUniversalTime();
        }

        var scheduledTime = _schedule.CalculateNextTimerUtc(firstRun);

        // Built from a UTC DateTime, so the offset is zero.
        DateTimeOffset expectedTime2 = new DateTimeOffset(expectedTime);

        var difference = expectedTime2 - scheduledTime;

        if (expectedTime2 == scheduledTime || Math.Abs(difference.TotalSeconds) < _delayTolerance)
        {
            Assert.IsTrue(true);
            return;
        }
        Assert.Fail($"Neither the exact match nor the tolerance check passed. Difference: {difference.TotalSeconds} seconds.");

    }

    [TestMethod]
    public void GetTimer_FirstRun_AfterWeekday_SchedulesForNextMonth()
    {
        // WeekOffset Fourth with Friday targets the fourth Friday of the month.
        _schedule.WeekOffset = WeekOfMonth.Fourth;
        _schedule.Weekday = DayOfWeek.Friday;
        _schedule.StartTime = _currentTime;

        var firstRun = DateTimeOffset.MinValue;
        var scheduledTime = _schedule.CalculateNextTimerUtc(firstRun);

        var firstFridayOfMonth = _schedule.GetFirstWeekdayOfMonth(_currentTime, DayOfWeek.Friday);
        // The first Friday plus three weeks: a first Friday on the 2nd gives the 23rd, which stays
        // in the current month.
        var nextMonthFirstFriday = firstFridayOfMonth + 21; // 4th week

        // The expected run stays in the current month; no roll-over is applied whether or not that
        // Friday has already passed.
        var expectedTime = new DateTime(_currentTime.Year, _currentTime.Month, nextMonthFirstFriday, _schedule.StartTime.Hour, _schedule.StartTime.Minute, _schedule.StartTime.Second).ToUniversalTime();

        var difference = (DateTimeOffset)expectedTime - scheduledTime;

        if ((DateTimeOffset)expectedTime == scheduledTime || Math.Abs(difference.TotalSeconds) < _delayTolerance)
        {
            Assert.IsTrue(true);
            return;
        }
        Assert.Fail($"Neither the exact match nor the tolerance check passed. Difference: {difference.TotalSeconds} seconds.");
    }

    [TestMethod]
    public void GetTimer_FirstRun_LastWeekdayOfMonth_SchedulesForThisMonth()
    {
        _schedule.WeekOffset = WeekOfMonth.Last;
        _schedule.Weekday = DayOfWeek.Wednesday;
        _schedule.StartTime = _currentTime;

        var firstRun = DateTimeOffset.MinValue;
        var scheduledTime = _schedule.CalculateNextTimerUtc(firstRun);

        // The last Wednesday is the fifth when it still falls in the month, else the fourth.
        var firstWednesday = _schedule.GetFirstWeekdayOfMonth(_currentTime, DayOfWeek.Wednesday);
        // With a first Wednesday on the 3rd, a 31-day month gives 31 (31 ≤ 31), while a 30-day
        // month gives 24.
        var lastWednesdayOfMonth = firstWednesday + 28 <= DateTime.DaysInMonth(_currentTime.Year, _currentTime.Month) ? firstWednesday + 28 : firstWednesday + 21;

        var expectedTime = new DateTime(_currentTime.Year, _currentTime.Month, lastWednesdayOfMonth, _schedule.StartTime.Hour, _schedule.StartTime.Minute, _schedule.StartTime.Second).ToUniversalTime();

        var difference = (DateTimeOffset)expectedTime - scheduledTime;

        if ((DateTimeOffset)expectedTime == scheduledTime || Math.Abs(difference.TotalSeconds) < _delayTolerance)
        {
            Assert.IsTrue(true);
            return;
        }
        Assert.Fail($"Neither the exact match nor the tolerance check passed. Difference: {difference.TotalSeconds} seconds.");
    }

    [TestMethod]
    public void GetTimer_RecurringRun_SchedulesForNextOccurrence()
    {
        _schedule.WeekOffset = WeekOfMonth.Third;
        _schedule.Weekday = DayOfWeek.Thursday;
        _schedule.StartTime = _currentTime;

        // The last run is one month before the snapshot.
        var lastRun = _currentTime.AddMonths(-1);

        var scheduledTime = _schedule.CalculateNextTimerUtc(lastRun);

        // First Thursday + 14 is the third occurrence of the weekday.
        var thirdThursdayOfMonth = _schedule.GetFirstWeekdayOfMonth(_currentTime, DayOfWeek.Thursday) + 14;
        // Kept in local time so the comparison and a possible move to next month both happen
        // before the conversion on the UTC line.
        var expectedTime = new DateTime(_currentTime.Year, _currentTime.Month, thirdThursdayOfMonth, _schedule.StartTime.Hour, _schedule.StartTime.Minute, _schedule.StartTime.Second);

        // StartTime equals now, so once today reaches the third Thursday's start time, the
        // expected run moves to the third Thursday of next month.
        if (_currentTime >= expectedTime) 
        {
            var nextMonth = _currentTime.AddMonths(1);
            var nextMonthThirdThursday = _schedule.GetFirstWeekdayOfMonth(nextMonth, DayOfWeek.Thursday) + 14;
            expectedTime = new DateTime(nextMonth.Year, nextMonth.Month, nextMonthThirdThursday, _schedule.StartTime.Hour, _schedule.StartTime.Minute, _schedule.StartTime.Second);
        }
        expectedTime = expectedTime.ToUniversalTime();

        var difference = (DateTimeOffset)expectedTime - scheduledTime;

        if ((DateTimeOffset)expectedTime == scheduledTime || Math.Abs(difference.TotalSeconds) < _delayTolerance)
        {
            Assert.IsTrue(true);
            return;
        }
        Assert.Fail($"Neither the exact match nor the tolerance check passed. Difference: {difference.TotalSeconds} seconds.");
    }

    /// <summary>
    /// One-second tolerance, used by every test in this class.
    /// </summary>
    private double _delayTolerance = 1;
}
