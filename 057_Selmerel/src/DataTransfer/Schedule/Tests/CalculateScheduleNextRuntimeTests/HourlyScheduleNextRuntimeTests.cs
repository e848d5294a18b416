/*
 * Checks HourlySchedule in two ways: where CalculateNextTimerUtc places the next run within the
 * hour, and whether InRange accepts a given time. Once-per-hour tests pick a random StartMinute on
 * one side of the current minute. Interval tests set RunPerHourType to EveryNMinute and expect the
 * next multiple of IntervalMinutes, wrapping into the next hour at 60. Setup gives each test a
 * fresh schedule and one clock reading, and every expected time is built from that reading and
 * converted from local time to UTC.
 */
using Selmerel.Core;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.DataTransfer.Schedule.Tests.CalculateScheduleNextRuntimeTests
{
    [TestClass]
    public class HourlyScheduleNextRuntimeTests
    {
        /// <summary>
        /// Recreated per test, so settings such as RunPerHourType or the range hours never carry
        /// over.
        /// </summary>
        private HourlySchedule _schedule;
        private DateTime _currentTime;
        public static ICurrentTimeProvider TimeProvider;
        
        [TestInitialize]
        public void Setup()
        {
            _schedule = new HourlySchedule();
            TimeProvider = new CurrentTimeProvider();
            _currentTime = TimeProvider.GetCurrentTime();
        }

        [TestMethod]
        public void GetTimer_FirstRunOnce_BeforeStartMinute_SchedulesForNextHour()
        {
            var startTime = _currentTime;
            // Random.Next excludes the upper bound, so the minute is below the current one, or 0
            // when the current minute is 0; that minute has passed, so the run moves to the next
            // hour.
            _schedule.StartMinute = new Random().Next(0, startTime.Minute);

            var lastRun = DateTimeOffset.MinValue;
            var nextTimer = _schedule.CalculateNextTimerUtc(lastRun);

            // The components of AddHours(1) carry day, month and year over, so 23:50 on a month's
            // last day expects the first of the next month at 00:StartMinute.
            var expectedTimer = new DateTime(_currentTime.AddHours(1).Year, _currentTime.AddHours(1).Month, _currentTime.AddHours(1).Day,
                _currentTime.AddHours(1).Hour, _schedule.StartMinute, 0).ToUniversalTime();

            Assert.AreEqual(expectedTimer, nextTimer);
        }
        
        [TestMethod]
        public void GetTimer_FirstRunOnce_AfterStartMinute_SchedulesForCurrentHour()
        {
            var startTime = _currentTime;
            // Picks a minute from the current one up to 58, since the upper bound is excluded
            // unless both bounds are equal; such a minute is expected within the current hour.
            _schedule.StartMinute = new Random().Next(startTime.Minute, 59);

            var lastRun = DateTimeOffset.MinValue;
            var nextTimer = _schedule.CalculateNextTimerUtc(lastRun);

            var expectedTimer = new DateTime(_currentTime.Year, _currentTime.Month, _currentTime.Day,
                _currentTime.Hour, _schedule.StartMinute, 0).ToUniversalTime();

            Assert.AreEqual(expectedTimer, nextTimer);
        }
        
        [TestMethod]
        public void GetTimer_RecurringRunOnce_SchedulesForNextHour()
        {
            var startTime = _currentTime;
            // As in the first once-per-hour test, this is a minute that has already passed in this
            // hour.
            _schedule.StartMinute = new Random().Next(0, startTime.Minute);

            // The last run is this hour at StartMinute, so the next run is expected one hour later
            // at the same minute.
            var lastRun = new DateTime(_currentTime.Year, _currentTime.Month, _currentTime.Day,
                _currentTime.Hour, _schedule.StartMinute, 0);
            var nextTimer = _schedule.CalculateNextTimerUtc(lastRun);

            var expectedTimer = new DateTime(_currentTime.AddHours(1).Year, _currentTime.AddHours(1).Month, _currentTime.AddHours(1).Day,
                _currentTime.AddHours(1).Hour, _schedule.StartMinute, 0).ToUniversalTime();

            Assert.AreEqual(expectedTimer, nextTimer);
        }

        [TestMethod]
        public void GetTimer_FirstRunMultiple_SchedulesForNextInterval()
        {
            _schedule.RunPerHourType = RunPerHourType.EveryNMinute;
            _schedule.IntervalMinutes = 15;

            var lastRun = DateTimeOffset.MinValue;

            // Example with 15-minute steps: at minute 37, integer division gives 37 / 15 = 2, so
            // the next mark is 3 * 15 = 45. At minute 50 the mark would be 60, which wraps to
            // minute 0.
            var minute = _currentTime.Minute;
            int previousIntervalMultiple = (minute / _schedule.IntervalMinutes);
            int newStartMinute = (previousIntervalMultiple + 1) * _schedule.IntervalMinutes;

            if (newStartMinute >= 60)
            {
                newStartMinute %= 60;

                // Shifting _currentTime itself carries day, month and year across midnight in the
                // expected value.
                _currentTime = _currentTime.AddHours(1);
            }
            
            var nextTimer = _schedule.CalculateNextTimerUtc(lastRun);

            var expectedTimer =new DateTime(_currentTime.Year, _currentTime.Month, _currentTime.Day,
                _currentTime.Hour, newStartMinute, 0).ToUniversalTime();

            Assert.AreEqual(expectedTimer, nextTimer);
        }

        [TestMethod]
        public void GetTimer_RecurringRunMultiple_SchedulesForNextInterval()
        {
            _schedule.RunPerHourType = RunPerHourType.EveryNMinute;
            _schedule.IntervalMinutes = 10;

            // Rounds the current minute down to a multiple of 10 (47 gives 40), and that time in
            // this hour is used as the last run.
            int previousIntervalMultiple = (_currentTime.Minute / _schedule.IntervalMinutes) * _schedule.IntervalMinutes;
            var lastRun = new DateTime(_currentTime.Year, _currentTime.Month, _currentTime.Day,
                _currentTime.Hour, previousIntervalMultiple, 0);

            var nextTimer = _schedule.CalculateNextTimerUtc(lastRun);

            // The next mark is one interval after the last run: 40 + 10 = 50. From 50 it would be
            // 60, which wraps to minute 0 of the next hour.
            int newStartMinute = previousIntervalMultiple + _schedule.IntervalMinutes;
            DateTime expectedTimer;

            if (newStartMinute >= 60)
            {
                newStartMinute %= 60;

                var nextHour = _currentTime.AddHours(1);
                expectedTimer = new DateTime(nextHour.Year, nextHour.Month, nextHour.Day,
                    nextHour.Hour, newStartMinute, 0).ToUniversalTime();
            }
            else
            {
                expectedTimer = new DateTime(_currentTime.Year, _currentTime.Month, _currentTime.Day,
                    _currentTime.Hour, newStartMinute, 0).ToUniversalTime();
            }

            Assert.AreEqual(expectedTimer, nextTimer);
        }

        #region Time Range Tests

        [TestMethod]
        public void InRange_RunPerHourTypeOnce_ShouldAlwaysReturnTrue()
        {
            // With EveryHour there is no range, so any time counts as in range.
            _schedule.HourlyRunType = HourlyRunType.EveryHour;
            var inRange = _schedule.InRange(_currentTime.AddMinutes(15));
            Assert.IsTrue(inRange);
        }
        
        [TestMethod]
        public void InRange_SpecifiedTimeRange_ShouldReturnFalseOutsideRange()
        {
            _schedule.HourlyRunType = HourlyRunType.DuringSpecifiedTimeRange;
            // Range from 9 to 17, checked at 08:00 today, one hour before the range starts, is
            // expected to be outside.
            _schedule.RangeStartHour = 9;
            _schedule.RangeEndHour = 17;
            var inRange = _schedule.InRange(new DateTime(_currentTime.Year, _currentTime.Month, 
                _currentTime.Day, 8, 0, 0));
            Assert.IsFalse(inRange);
        }
        
        [TestMethod]
        public void InRange_SpecifiedTimeRange_ShouldReturnTrueInsideRange()
        {
            _schedule.HourlyRunType = HourlyRunType.DuringSpecifiedTimeRange;
            _schedule.RangeStartHour = 9;
            _schedule.RangeEndHour = 17;
            // Noon lies between the range hours and is expected to be inside.
            var inRange = _schedule.InRange(new DateTime(_currentTime.Year, _currentTime.Month,
                _currentTime.Day, 12, 0, 0));
            Assert.IsTrue(inRange);
        }
        #endregion
    }
}
