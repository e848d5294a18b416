/*
 * Checks DailyScheduleWeekdays on a first run whose start time has already passed today. The test
 * expects the next run at that hour and minute on the next day that is neither Saturday nor
 * Sunday. The expected value is built from one real clock reading and converted to UTC from local
 * time.
 */
using Selmerel.Core;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.DataTransfer.Schedule.Tests.CalculateScheduleNextRuntimeTests
{
    [TestClass]
    public class DailyScheduleWeekdaysTests
    {
        private DailyScheduleWeekdays _schedule;
        private DateTime _currentTime;
        public static ICurrentTimeProvider TimeProvider;
        
        [TestInitialize]
        public void Setup()
        {
            _schedule = new DailyScheduleWeekdays();
            TimeProvider = new CurrentTimeProvider();
            _currentTime = TimeProvider.GetCurrentTime();
        }
        
        [TestMethod]
        public void GetTimer_FirstRun_WeekdayBeforeStartTime_SchedulesForToday()
        {
            // The start is set two hours earlier than now, and the expected run is at that time on
            // the following weekday.
            var startTime = _currentTime.AddHours(-2);
            // Before 02:00 the shifted start falls on yesterday, so the test reports inconclusive.
            if (startTime.Date != _currentTime.Date)
                Assert.Inconclusive("Within two hours after midnight no start earlier today exists.");
            _schedule.StartTime = new DateTime(_currentTime.Year, _currentTime.Month, 
                _currentTime.Day, startTime.Hour, startTime.Minute, 0);

            var lastRun = DateTimeOffset.MinValue;
            var nextTimer = _schedule.CalculateNextTimerUtc(lastRun);

            var nextDay = _currentTime.AddDays(1);
            // Example: on a Friday the first candidate is Saturday, so the loop skips Saturday and
            // Sunday and lands on Monday. From Monday to Thursday it stops at once on the next
            // day.
            while (nextDay.DayOfWeek == DayOfWeek.Saturday || nextDay.DayOfWeek == DayOfWeek.Sunday)
                nextDay = nextDay.AddDays(1);
            // Only the date comes from the walked day; the hour and minute come from the start
            // time.
            var expectedTimer = new DateTime(nextDay.Year, nextDay.Month, nextDay.Day,
                startTime.Hour, startTime.Minute, 0).ToUniversalTime();

            Assert.AreEqual(expectedTimer, nextTimer);
        }
    }
}
