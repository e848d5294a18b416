/*
 * Tests MonthlyScheduleDayOfMonth.CalculateNextTimerUtc against expected times worked out from the
 * real clock. Setup builds a new schedule and takes one snapshot of the current local time before
 * each test. Each test sets DayOfMonth and StartTime relative to that snapshot and passes either
 * DateTimeOffset.MinValue or a last-run date. It then builds the expected local date, converts it
 * to UTC, and compares it with the result. Because the dates come from the day the tests run, some
 * tests return Inconclusive near midnight.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.DataTransfer.Schedule.Tests.CalculateScheduleNextRuntimeTests;

[TestClass]
public class MonthlyScheduleTests
{
    /// <summary>
    /// Recreated in Setup, so settings made by one test never carry into the next.
    /// </summary>
    private MonthlyScheduleDayOfMonth _schedule;
    private DateTime _currentTime;
    /// <summary>
    /// Static and reassigned in every Setup, so all test instances share whichever provider was
    /// created last.
    /// </summary>
    public static ICurrentTimeProvider TimeProvider;
    /// <summary>
    /// Tolerance in seconds: results strictly less than one second from the expected time, earlier
    /// or later, count as a match.
    /// </summary>
    private int _delayTolernace;

    [TestInitialize]
    public void Setup()
    {
        _schedule = new MonthlyScheduleDayOfMonth();
        TimeProvider = new CurrentTimeProvider();
        // Every expected date and time in a test comes from this single reading, not from a fresh
        // clock read.
        _currentTime = TimeProvider.GetCurrentTime();
        _delayTolernace = 1;
    }

    [TestMethod]
    public void GetTimer_FirstRun_BeforeDayOfMonth_SchedulesForThisMonth()
    {
        // One day before today: run on the 15th, DayOfMonth is 14.
        _schedule.DayOfMonth = _currentTime.Day - 1;

        _schedule.StartTime = _currentTime;

        // Passing DateTimeOffset.MinValue as the last run is how these tests ask for a first-run
        // calculation.
        var firstRun = DateTimeOffset.MinValue;

        var scheduledTime = _schedule.CalculateNextTimerUtc(firstRun);

        // The expected time is built in local time and then converted, so any UTC offset is
        // compared as well.
        var nextMonth = _currentTime.AddMonths(1);
        // For a run at 15 March 10:20:30, the expected time is 14 April 10:20:30 local time,
        // converted to UTC.
        DateTime expectedTime = new DateTime(nextMonth.Year, nextMonth.Month, _schedule.DayOfMonth, _schedule.StartTime.Hour, _schedule.StartTime.Minute, _schedule.StartTime.Second).ToUniversalTime();
        // The DateTime has UTC kind, so the DateTimeOffset built from it has a zero offset.
        DateTimeOffset scheduledTime2 = new DateTimeOffset(expectedTime);

        var difference = scheduledTime2 - scheduledTime;

        // Math.Abs lets the result fall on either side of the expected time; Assert.IsTrue(true)
        // only marks the pass before returning.
        if (scheduledTime2 == scheduledTime || Math.Abs(difference.TotalSeconds) < _delayTolernace)
        {
            Assert.IsTrue(true);
            return;
        }
        Assert.Fail($"Neither the exact match nor the tolerance check passed. Difference: {difference.TotalSeconds} seconds.");

    }

    [TestMethod]
    public void GetTimer_FirstRun_AfterDayOfMonth_SchedulesForNextMonth()
    {
        // Five days before today: run on the 20th, DayOfMonth is 15.
        _schedule.DayOfMonth = _currentTime.Day - 5;
        _schedule.StartTime = _currentTime;

        var firstRun = DateTimeOffset.MinValue;

        var scheduledTime = _schedule.CalculateNextTimerUtc(firstRun);
        // AddMonths(1) rolls December over to January and moves the year forward with it.
        var expectedTime = new DateTime(_currentTime.AddMonths(1).Year, _currentTime.AddMonths(1).Month, _schedule.DayOfMonth, _schedule.StartTime.Hour, _schedule.StartTime.Minute, _schedule.StartTime.Second).ToUniversalTime();

        var difference = expectedTime - scheduledTime;

        // DateTimeOffset equality compares instants, so the zero offset from the cast does not
        // affect the result.
        if ((DateTimeOffset)(expectedTime) == scheduledTime || Math.Abs(difference.TotalSeconds) < _delayTolernace)
        {
            Assert.IsTrue(true);
            return;
        }
        Assert.Fail($"Neither the exact match nor the tolerance check passed. Difference: {difference.TotalSeconds} seconds.");

    }

    [TestMethod]
    public void GetTimer_FirstRun_DayOfMonthExceedsDaysInMonth_SchedulesForLastDayOfMonth()
    {
        var daysInCurrentMonth = DateTime.DaysInMonth(_currentTime.Year, _currentTime.Month);
        // Past the end of the month: in a 30-day month DayOfMonth becomes 35, and the expected day
        // is clamped to the 30th.
        _schedule.DayOfMonth = daysInCurrentMonth + 5;
        // At 22:00 or later, Hour+2 is 24 or more, and the DateTime constructor would throw
        // ArgumentOutOfRangeException.
        if (_currentTime.Hour >= 22)
            Assert.Inconclusive("From 22:00 on no start two hours later today exists.");
        _schedule.StartTime = new DateTime(_currentTime.Year, _currentTime.Month, _currentTime.Day, _currentTime.Hour+2, _currentTime.Minute, _currentTime.Second);

        var firstRun = DateTimeOffset.MinValue;

        var scheduledTime = _schedule.CalculateNextTimerUtc(firstRun);

        // The expected run is the last day of the current month at the start time, for example 30
        // April at 16:05:00.
        DateTime expectedTime = new DateTime(_currentTime.Year, _currentTime.Month, daysInCurrentMonth, _schedule.StartTime.Hour, _schedule.StartTime.Minute, _schedule.StartTime.Second).ToUniversalTime();
        DateTimeOffset scheduledTime2 = new DateTimeOffset(expectedTime);

        // Unlike the other tests here, this one needs an exact match with no tolerance.
        Assert.AreEqual(scheduledTime2, scheduledTime);
    }

    [TestMethod]
    public void GetTimer_RecurringRunInSameMonth_SchedulesForNextMonth()
    {
        _schedule.DayOfMonth = 1;
        // Before 02:00, Hour-2 would be negative, and the DateTime constructor would throw.
        if (_currentTime.Hour < 2)
            Assert.Inconclusive("Before 02:00 no start two hours earlier today exists.");
        _schedule.StartTime = new DateTime(_currentTime.Year, _currentTime.Month, _currentTime.Day, _currentTime.Hour-2, _currentTime.Minute, _currentTime.Second);

        // The last run is midnight on the 1st of this month, the same day the schedule targets.
        var lastRun = new DateTime(_currentTime.Year, _currentTime.Month, _schedule.DayOfMonth);

        var scheduledTime = _schedule.CalculateNextTimerUtc(lastRun);
        // The expected time is the 1st of next month at the start time, which is two hours before
        // the snapshot.
        var expectedTime = new DateTime(_currentTime.AddMonths(1).Year, _currentTime.AddMonths(1).Month, _schedule.DayOfMonth, _schedule.StartTime.Hour, _schedule.StartTime.Minute, _schedule.StartTime.Second).ToUniversalTime();

        Assert.AreEqual((DateTimeOffset)expectedTime, scheduledTime);
    }

    [TestMethod]
    public void GetTimer_MonthsToPerform_SchedulesForNextValidMonth()
    {
        // Five days after today: run on the 10th, DayOfMonth is 15.
        _schedule.DayOfMonth = _currentTime.Day + 5;
        _schedule.MonthsToPerform = [1, 3, 5];
        _schedule.StartTime = _currentTime;

        var firstRun = DateTimeOffset.MinValue;

        var scheduledTime = _schedule.CalculateNextTimerUtc(firstRun);
        // Sorted so that First picks the smallest allowed month after the current one.
        var months = _schedule.MonthsToPerform.OrderBy(m => m).ToList();
        int nextMonth;
        int yearIncrement = 0;

        // In April (4) the next allowed month is May (5) of this year; in June (6) no month is
        // larger, so the expected month is January of next year.
        if (months.Any(m => m > _currentTime.Month))
        {
            nextMonth = months.First(m => m > _currentTime.Month);
        }
        else
        {
            nextMonth = months.First();
            yearIncrement = 1;
        }

        var nextRunDate = new DateTime(_currentTime.AddYears(yearIncrement).Year, nextMonth, _schedule.DayOfMonth, _schedule.StartTime.Hour, _schedule.StartTime.Minute, _schedule.StartTime.Second);

        DateTime expectedTime = nextRunDate.ToUniversalTime();
        DateTimeOffset scheduledTime2 = new DateTimeOffset(expectedTime);

        var difference = scheduledTime2 - scheduledTime;

        if (scheduledTime2 == scheduledTime || Math.Abs(difference.TotalSeconds) < _delayTolernace)
        {
            Assert.IsTrue(true);
            return;
        }
        Assert.Fail($"Neither the exact match nor the tolerance check passed. Difference: {difference.TotalSeconds} seconds.");
    }
    
    [TestMethod]
    public void GetTimer_MonthsToPerform_SchedulesForNextValidMonthNextYear()
    {
        _schedule.DayOfMonth = _currentTime.Day + 5;
        // With only January allowed, no month is greater than the current month, so the expected
        // date always falls in January of next year.
        _schedule.MonthsToPerform = [1];
        _schedule.StartTime = _currentTime;

        var firstRun = DateTimeOffset.MinValue;

        var scheduledTime = _schedule.CalculateNextTimerUtc(firstRun);
        var months = _schedule.MonthsToPerform.OrderBy(m => m).ToList();
        int nextMonth;
        int yearIncrement = 0;

        if (months.Any(m => m > _currentTime.Month))
        {
            nextMonth = months.First(m => m > _currentTime.Month);
        }
        else
        {
            nextMonth = months.First();
            yearIncrement = 1;
        }

        var nextRunDate = new DateTime(_currentTime.AddYears(yearIncrement).Year, nextMonth, _schedule.DayOfMonth, _schedule.StartTime.Hour, _schedule.StartTime.Minute, _schedule.StartTime.Second);

        DateTime expectedTime = nextRunDate.ToUniversalTime();
        DateTimeOffset scheduledTime2 = new DateTimeOffset(expectedTime);

        var difference = scheduledTime2 - scheduledTime;

        if (scheduledTime2 == scheduledTime || Math.Abs(difference.TotalSeconds) < _delayTolernace)
        {
            Assert.IsTrue(true);
            return;
        }
        Assert.Fail($"Neither the exact match nor the tolerance check passed. Difference: {difference.TotalSeconds} seconds.");
    }
}
