/*
 * Checks DailyScheduleEveryNDays against the real current time, both for first runs and for runs
 * that follow an earlier run. Setup builds a fresh schedule, reads the clock once and sets
 * ValueForN to 3, and tests may set their own N just before calling CalculateNextTimerUtc. For a
 * first run, the tests assert that a start still ahead today runs today and a start already passed
 * runs N days later. After a previous run, the next run is expected N days after that run's date,
 * at the start's hour and minute.
 */
using Selmerel.Core;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.DataTransfer.Schedule.Tests.CalculateScheduleNextRuntimeTests
{
    [TestClass]
    public class DailyScheduleEveryNDaysTests
    {
        private DailyScheduleEveryNDays _schedule;
        private DateTime _currentTime;
        public static ICurrentTimeProvider TimeProvider;
        
        [TestInitialize]
        public void Setup()
        {
            _schedule = new DailyScheduleEveryNDays();
            TimeProvider = new CurrentTimeProvider();
            _currentTime = TimeProvider.GetCurrentTime();

            // Default N; each test also sets N itself right before the call.
            _schedule.ValueForN = 3;
        }
        
        [TestMethod]
        public void GetTimer_FirstRun_AfterStartTime_SchedulesForNextNDay()
        {
            // Example with N = 3: at 14:37 the start is 12:37 today, which has already passed, so
            // the run is expected at 12:37 three days from now, not tomorrow.
            var startTime = _currentTime.AddHours(-2);
            // Before 02:00 the shifted start falls on yesterday, so the test reports inconclusive.
            if (startTime.Date != _currentTime.Date)
                Assert.Inconclusive("Within two hours after midnight no start earlier today exists.");
            _schedule.StartTime = new DateTime(_currentTime.Year, _currentTime.Month, 
                _currentTime.Day, startTime.Hour, startTime.Minute, 0);

            var lastRun = DateTimeOffset.MinValue;
            _schedule.ValueForN = 3;
            var nextTimer = _schedule.CalculateNextTimerUtc(lastRun);

            var expectedTimer = new DateTime(_currentTime.AddDays(3).Year, _currentTime.AddDays(3).Month, _currentTime.AddDays(3).Day,
                startTime.Hour, startTime.Minute, 0).ToUniversalTime();

            Assert.AreEqual(expectedTimer, nextTimer);
        }
        
        [TestMethod]
        public void GetTimer_FirstRun_BeforeStartTime_SchedulesForToday()
        {
            var startTime = _currentTime.AddHours(2);
            if (startTime.Date != _currentTime.Date)
                Assert.Inconclusive("Within two hours of midnight no start later today exists.");
            _schedule.StartTime = new DateTime(_currentTime.Year, _currentTime.Month, 
                _currentTime.Day, startTime.Hour, startTime.Minute, 0);

            var lastRun = DateTimeOffset.MinValue;
            // With N = 5, a start two hours ahead still runs today; N only comes into play once
            // today's start time has passed.
            _schedule.ValueForN = 5;
            var nextTimer = _schedule.CalculateNextTimerUtc(lastRun);

            var expectedTimer = new DateTime(_currentTime.Year, _currentTime.Month, _currentTime.Day,
                startTime.Hour, startTime.Minute, 0).ToUniversalTime();

            Assert.AreEqual(expectedTimer, nextTimer);
        }

        [TestMethod]
        public void GetTimer_RecurringRun_LessThanNDaysSinceLastRun()
        {
            var startTime = _currentTime.AddHours(-2);
            // The start is given today's date with the hour and minute from two hours ago.
            _schedule.StartTime = new DateTime(_currentTime.Year, _currentTime.Month, 
                _currentTime.Day, startTime.Hour, startTime.Minute, 0);

            // The last run is yesterday at the current time, converted to DateTimeOffset. With N =
            // 3, the next run is expected at the start's hour and minute on yesterday plus three,
            // which is two days from today.
            var lastRun = _currentTime.AddDays(-1);
            _schedule.ValueForN = 3;
            var nextTimer = _schedule.CalculateNextTimerUtc(lastRun);

            var expectedTimer = new DateTime(lastRun.AddDays(3).Year, lastRun.AddDays(3).Month, lastRun.AddDays(3).Day,
                startTime.Hour, startTime.Minute, 0).ToUniversalTime();

            Assert.AreEqual(expectedTimer, nextTimer);
        }
        
        [TestMethod]
        public void GetTimer_RecurringRun_TodayHasAlreadyRun_SchedulesForNextNDay()
        {
            var startTime = _currentTime.AddHours(-2);
            _schedule.StartTime = new DateTime(_currentTime.Year, _currentTime.Month, 
                _currentTime.Day, startTime.Hour, startTime.Minute, 0);

            // The last run sits exactly at today's start time, so today counts as done and the
            // next run is expected three days from today.
            var lastRun = new DateTime(_currentTime.Year, _currentTime.Month, _currentTime.Day, 
                startTime.Hour, startTime.Minute, 0);
            _schedule.ValueForN = 3;
            var nextTimer = _schedule.CalculateNextTimerUtc(lastRun);

            var expectedTimer = new DateTime(_currentTime.AddDays(3).Year, _currentTime.AddDays(3).Month, _currentTime.AddDays(3).Day,
                startTime.Hour, startTime.Minute, 0).ToUniversalTime();

            Assert.AreEqual(expectedTimer, nextTimer);
        }

        [TestMethod]
        public void GetTimer_FirstRun_StartTimeAtMidnight_SchedulesForNextNDay()
        {
            // Midnight has already passed today, so with N = 2 the run is expected at 00:00 two
            // days from today.
            _schedule.StartTime = new DateTime(_currentTime.Year, _currentTime.Month,
                _currentTime.Day, 0, 0, 0);
                
            var lastRun = DateTimeOffset.MinValue;
            // This N overrides the 3 from Setup for this test only.
            _schedule.ValueForN = 2;
            var nextTimer = _schedule.CalculateNextTimerUtc(lastRun);
                    
            var expectedTimer = new DateTime(_currentTime.AddDays(2).Year, _currentTime.AddDays(2).Month,
                _currentTime.AddDays(2).Day, 0, 0, 0).ToUniversalTime();

            Assert.AreEqual(expectedTimer, nextTimer);
        }
    }
}
