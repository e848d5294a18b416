/*
 * Tests WeeklySchedule.CalculateNextTimerUtc using a fresh schedule and one clock snapshot taken
 * in Setup. Each test sets DaysToPerform and a StartTime an hour before, equal to, or an hour
 * after the snapshot. It counts the days ahead to the target weekday with (target - today + 7) %
 * 7, then adds the start time's clock part to that date and converts to UTC. A result passes on an
 * exact match or when it is less than _delayTolerance seconds away. The tests with an empty
 * DaysToPerform list check both the date chosen and how the list looks after the call.
 */
using Selmerel.Core;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Linq;

namespace Selmerel.DataTransfer.Schedule.Tests.CalculateScheduleNextRuntimeTests;

[TestClass]
public class WeeklyScheduleTests
{
    private WeeklySchedule _schedule;
    private DateTime _currentTime;
    /// <summary>
    /// Static and reassigned in every Setup, so all test instances share it.
    /// </summary>
    public static ICurrentTimeProvider TimeProvider;

    [TestInitialize]
    public void Setup()
    {
        _schedule = new WeeklySchedule();
        TimeProvider = new CurrentTimeProvider();
        _currentTime = TimeProvider.GetCurrentTime();
    }

    [TestMethod]
    public void GetTimer_FirstRun_BeforeDay_SchedulesForThisWeek()
    {
        _schedule.DaysToPerform = [DayOfWeek.Friday];
        // An hour from now, so if today is Friday the run is still expected today.
        _schedule.StartTime = _currentTime.AddHours(1);

        var firstRun = DateTimeOffset.MinValue;

        var scheduledTime = _schedule.CalculateNextTimerUtc(firstRun);

        // Friday is 5: on a Wednesday (3), (5 - 3 + 7) % 7 = 2 days; on a Friday it is 0, meaning
        // today.
        int daysToAdd = (5 - (int)_currentTime.DayOfWeek + 7) % 7;
        // Only the hour, minute and second of StartTime are used, added to midnight of the target
        // date.
        DateTime expectedTime = _currentTime.AddDays(daysToAdd).Date.AddHours(_schedule.StartTime.Hour).AddMinutes(_schedule.StartTime.Minute).AddSeconds(_schedule.StartTime.Second).ToUniversalTime();

        var difference = (DateTimeOffset)expectedTime - scheduledTime;

        Assert.IsTrue((DateTimeOffset)expectedTime == scheduledTime || Math.Abs(difference.TotalSeconds) < _delayTolerance, $"Difference: {difference.TotalSeconds} seconds.");
    }

    [TestMethod]
    public void GetTimer_FirstRun_AfterDay_SchedulesForNextWeek()
    {
        _schedule.DaysToPerform = [DayOfWeek.Monday];
        // One hour before now, so if today is Monday, today's start has already passed.
        _schedule.StartTime = _currentTime.AddHours(-1);
        if (_currentTime.Hour < 1)
            Assert.Inconclusive("Before 01:00 no start an hour earlier today exists.");

        var firstRun = DateTimeOffset.MinValue;

        var scheduledTime = _schedule.CalculateNextTimerUtc(firstRun);
        int daysToAdd = (1 - (int)_currentTime.DayOfWeek + 7) % 7;
        // Zero means today is Monday but its start time is behind the snapshot, so the expected
        // run is the following Monday.
        if (daysToAdd == 0) daysToAdd += 7; 

        DateTime expectedTime = _currentTime.AddDays(daysToAdd).Date.AddHours(_schedule.StartTime.Hour).AddMinutes(_schedule.StartTime.Minute).AddSeconds(_schedule.StartTime.Second).ToUniversalTime();

        var difference = (DateTimeOffset)expectedTime - scheduledTime;

        Assert.IsTrue((DateTimeOffset)expectedTime == scheduledTime || Math.Abs(difference.TotalSeconds) < _delayTolerance, $"Difference: {difference.TotalSeconds} seconds.");
    }

    [TestMethod]
    public void GetTimer_RecurringRun_SchedulesForNextDayInList()
    {
        _schedule.DaysToPerform = [DayOfWeek.Thursday, DayOfWeek.Friday];
        _schedule.StartTime = _currentTime;

        // The last run is one day before the snapshot.
        var lastRun = _currentTime.AddDays(-1);

        var scheduledTime = _schedule.CalculateNextTimerUtc(lastRun);

        // The expected run is always the next Thursday, or today if it is Thursday; on a Friday
        // this gives (4 - 5 + 7) % 7 = 6 days.
        int daysToAdd = (4 - (int)_currentTime.DayOfWeek + 7) % 7;
        DateTime expectedTime = _currentTime.AddDays(daysToAdd).Date.AddHours(_schedule.StartTime.Hour).AddMinutes(_schedule.StartTime.Minute).AddSeconds(_schedule.StartTime.Second).ToUniversalTime();

        var difference = (DateTimeOffset)expectedTime - scheduledTime;

        Assert.IsTrue((DateTimeOffset)expectedTime == scheduledTime || Math.Abs(difference.TotalSeconds) < _delayTolerance, $"Difference: {difference.TotalSeconds} seconds.");
    }

    [TestMethod]
    public void GetTimer_ScheduleForMultipleDays_ShouldScheduleCorrectDay()
    {
        _schedule.DaysToPerform = [DayOfWeek.Monday, DayOfWeek.Thursday];
        _schedule.StartTime = _currentTime.AddHours(1);

        var firstRun = DateTimeOffset.MinValue;

        var scheduledTime = _schedule.CalculateNextTimerUtc(firstRun);

        // The nearer of Monday and Thursday: on a Tuesday (2), Monday is 6 days away and Thursday
        // 2, so 2 is used.
        int daysToAdd = Math.Min((1 - (int)_currentTime.DayOfWeek + 7) % 7, (4 - (int)_currentTime.DayOfWeek + 7) % 7);
        DateTime expectedTime = _currentTime.AddDays(daysToAdd).Date.AddHours(_schedule.StartTime.Hour).AddMinutes(_schedule.StartTime.Minute).AddSeconds(_schedule.StartTime.Second).ToUniversalTime();

        var difference = (DateTimeOffset)expectedTime - scheduledTime;

        Assert.IsTrue((DateTimeOffset)expectedTime == scheduledTime || Math.Abs(difference.TotalSeconds) < _delayTolerance, $"Difference: {difference.TotalSeconds} seconds.");
    }
    
    [TestMethod]
    public void GetTimer_FirstRun_NoDaysList_PastStartTime_SchedulesForNextDay()
    {
        // An empty list with a start time already past: the expected run is tomorrow at the start
        // time.
        _schedule.DaysToPerform = [];
        _schedule.StartTime = _currentTime.AddHours(-1);
        // Before 01:00, an hour earlier falls on the previous day, which the expected time here
        // cannot represent.
        if (_currentTime.Hour < 1)
            Assert.Inconclusive("Before 01:00 no start an hour earlier today exists.");

        var firstRun = DateTimeOffset.MinValue;

        var scheduledTime = _schedule.CalculateNextTimerUtc(firstRun);

        DateTime expectedTime = _currentTime.AddDays(1).Date.AddHours(_schedule.StartTime.Hour)
            .AddMinutes(_schedule.StartTime.Minute).AddSeconds(_schedule.StartTime.Second).ToUniversalTime();

        var difference = (DateTimeOffset)expectedTime - scheduledTime;

        Assert.IsTrue((DateTimeOffset)expectedTime == scheduledTime || Math.Abs(difference.TotalSeconds) < _delayTolerance, $"Difference: {difference.TotalSeconds} seconds.");
    } 
    
    [TestMethod]
    public void GetTimer_FirstRun_NoDaysList_PastStartTime_ListUpdatedForNextRun()
    {
        _schedule.DaysToPerform = [];
        
        _schedule.StartTime = _currentTime.AddHours(-1);

        var firstRun = DateTimeOffset.MinValue;

        var scheduledTime = _schedule.CalculateNextTimerUtc(firstRun);

        DateTime expectedTime = _currentTime.AddDays(7).Date.AddHours(_schedule.StartTime.Hour)
            .AddMinutes(_schedule.StartTime.Minute - 5).AddSeconds(_schedule.StartTime.Second).ToUniversalTime();

        var difference = (DateTimeOffset)expectedTime - scheduledTime;

        // The list started empty, so this only passes if CalculateNextTimerUtc leaves exactly one
        // day in DaysToPerform.
        Assert.IsTrue(_schedule.DaysToPerform.Count == 1);
    }
    
        /// <summary>
        /// One-second tolerance, used by every tolerance check in this class.
        /// </summary>
        private double _delayTolerance = 1;
}
