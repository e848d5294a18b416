/*
 * Checks how DailyScheduleEveryDay picks its next UTC run for a schedule that has never run, by
 * placing StartTime relative to the real current time and asserting the result of
 * CalculateNextTimerUtc. Setup gives each test a fresh schedule and one clock reading. The
 * expected value is built from that same reading, so the outcome depends on when the tests run. A
 * start later today is expected today, and a start that is now or earlier today is expected
 * tomorrow. The UTC conversion uses the machine's local time zone.
 */
using Selmerel.Core;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.DataTransfer.Schedule.Tests.CalculateScheduleNextRuntimeTests
{
    [TestClass]
    public class DailyScheduleEveryDayTests
    {
        /// <summary>
        /// Recreated in Setup before every test, so a StartTime set in one test never reaches
        /// another.
        /// </summary>
        private DailyScheduleEveryDay _schedule;
        private DateTime _currentTime;
        /// <summary>
        /// Static and reassigned in each Setup; the tests only use it to read the clock once into
        /// _currentTime.
        /// </summary>
        public static ICurrentTimeProvider TimeProvider;
        
        [TestInitialize]
        public void Setup()
        {
            _schedule = new DailyScheduleEveryDay();
            TimeProvider = new CurrentTimeProvider();
            // Every start and expected time in a test is built from this one reading.
            _currentTime = TimeProvider.GetCurrentTime();
        }

        [TestMethod]
        public void GetTimer_FirstRun_AfterStartTime_SchedulesForNextDay()
        {
            // Example: at 14:37 the start becomes 12:37 today, and the run is expected at 12:37
            // tomorrow.
            var startTime = _currentTime.AddHours(-2);
            // Before 02:00 the two-hour shift lands on yesterday, so the case cannot be built and
            // the test reports inconclusive instead of failing.
            if (startTime.Date != _currentTime.Date)
                Assert.Inconclusive("Within two hours after midnight no start earlier today exists.");
            // Seconds are zeroed so the start matches the expected value, which is also built to
            // the whole minute.
            _schedule.StartTime = new DateTime(_currentTime.Year, _currentTime.Month, 
                _currentTime.Day, startTime.Hour, startTime.Minute, 0);

            // DateTimeOffset.MinValue as the last run models a schedule that has never run.
            var lastRun = DateTimeOffset.MinValue;
            var nextTimer = _schedule.CalculateNextTimerUtc(lastRun);

            // The components of AddDays(1) carry month and year over, so 31 December gives 1
            // January at the same hour and minute.
            var expectedTimer = new DateTime(_currentTime.AddDays(1).Year, _currentTime.AddDays(1).Month, _currentTime.AddDays(1).Day,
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
            var nextTimer = _schedule.CalculateNextTimerUtc(lastRun);

            var expectedTimer = new DateTime(_currentTime.Year, _currentTime.Month, _currentTime.Day,
                startTime.Hour, startTime.Minute, 0).ToUniversalTime();

            Assert.AreEqual(expectedTimer, nextTimer);
        }
        
        [TestMethod]
        public void GetTimer_FirstRun_AtStartTime_SchedulesForNow()
        {
            // The start is the current hour and minute with seconds dropped, so it is at or just
            // before now; the asserted result is that minute tomorrow, not today.
            _schedule.StartTime = new DateTime(_currentTime.Year, _currentTime.Month, 
                _currentTime.Day, _currentTime.Hour, _currentTime.Minute, 0);

            var lastRun = DateTimeOffset.MinValue;
            var nextTimer = _schedule.CalculateNextTimerUtc(lastRun);

            var expectedTimer = new DateTime(_currentTime.AddDays(1).Year, _currentTime.AddDays(1).Month, _currentTime.AddDays(1).Day,
                _currentTime.Hour, _currentTime.Minute, 0).ToUniversalTime();

            Assert.AreEqual(expectedTimer, nextTimer);
        }

        [TestMethod]
        public void GetTimer_FirstRun_StartTimeAtMidnight_SchedulesForNextDay()
        {
            // Midnight today has always passed by the time the test runs, so the run is expected
            // at 00:00 tomorrow.
            _schedule.StartTime = new DateTime(_currentTime.Year, _currentTime.Month,
                _currentTime.Day, 0, 0, 0);
                
            var lastRun = DateTimeOffset.MinValue;
            var nextTimer = _schedule.CalculateNextTimerUtc(lastRun);
                    
            var expectedTimer = new DateTime(_currentTime.AddDays(1).Year, _currentTime.AddDays(1).Month,
                _currentTime.AddDays(1).Day, 0, 0, 0).ToUniversalTime();

            Assert.AreEqual(expectedTimer, nextTimer);
        }
    }
}
