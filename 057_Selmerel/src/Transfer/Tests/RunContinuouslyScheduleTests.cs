/*
 * Checks how RunContinuouslySchedule spaces reruns. Some tests pin Now and test GetNextRunTime
 * against its minimum, maximum and no-records increase. Others test AdjustNextRunTimeInRange
 * against the allowed hour window. Expected values are built as DateTimeOffset from the same
 * unspecified-kind DateTime, so both sides resolve with the same local offset.
 */
using Selmerel.Core;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Transfer.Tests;

[TestClass]
public class RunContinuouslyScheduleTests
{
    /// <summary>
    /// With a 2-second wait below the 5-second minimum and one record, the expected result is
    /// nextRunTime plus 5 seconds.
    /// </summary>
    [TestMethod]
    public void GetNextRunTime_WaitTimeLessThanMin_ReturnsMinWait()
    {
        var schedule = new RunContinuouslySchedule
        {
            MinWaitForRerunInSeconds = 5,
            MaxRerunWaitInSeconds = 30,
            Now = new DateTime(2023, 1, 1, 12, 0, 0)
        };

        var nextRunTime = schedule.Now.AddSeconds(2);
        var result = schedule.GetNextRunTime(nextRunTime, 1);

        Assert.AreEqual(
            new DateTimeOffset(nextRunTime.AddSeconds(schedule.MinWaitForRerunInSeconds)),
            result
        );
    }

    /// <summary>
    /// With a 60-second wait above the 30-second maximum, the expected result is nextRunTime plus
    /// 30 seconds.
    /// </summary>
    [TestMethod]
    public void GetNextRunTime_WaitTimeMoreThanMax_ReturnsMaxWait()
    {
        var schedule = new RunContinuouslySchedule
        {
            MinWaitForRerunInSeconds = 5,
            MaxRerunWaitInSeconds = 30,
            Now = new DateTime(2023, 1, 1, 12, 0, 0)
        };

        var nextRunTime = schedule.Now.AddSeconds(60);
        var result = schedule.GetNextRunTime(nextRunTime, 1);

        Assert.AreEqual(
            new DateTimeOffset(nextRunTime.AddSeconds(schedule.MaxRerunWaitInSeconds)),
            result
        );
    }

    /// <summary>
    /// With no records found, the 15-second wait grows by the 10-second increase to 25, which stays
    /// within the 30-second maximum.
    /// </summary>
    [TestMethod]
    public void GetNextRunTime_NoRecordsFound_IncreasesWait()
    {
        var schedule = new RunContinuouslySchedule
        {
            MinWaitForRerunInSeconds = 5,
            MaxRerunWaitInSeconds = 30,
            IncreaseReruntWaitIfNoRecordsFoundInSeconds = 10,
            Now = new DateTime(2023, 1, 1, 12, 0, 0)
        };

        var nextRunTime = schedule.Now.AddSeconds(15);
        var result = schedule.GetNextRunTime(nextRunTime, 0);

        Assert.AreEqual(
            new DateTimeOffset(nextRunTime.AddSeconds(25)), // 15 (wait) + 10 (IncreaseReruntWaitIfNoRecordsFoundInSeconds)
            result
        );
    }

    /// <summary>
    /// With no records found, 25 + 10 = 35 seconds exceeds the maximum, so the expected result is
    /// capped at nextRunTime plus 30.
    /// </summary>
    [TestMethod]
    public void GetNextRunTime_NoRecordsFoundExceedsMax_ReturnsMaxWait()
    {
        var schedule = new RunContinuouslySchedule
        {
            MinWaitForRerunInSeconds = 5,
            MaxRerunWaitInSeconds = 30,
            IncreaseReruntWaitIfNoRecordsFoundInSeconds = 10,
            Now = new DateTime(2023, 1, 1, 12, 0, 0)
        };

        var nextRunTime = schedule.Now.AddSeconds(25);
        var result = schedule.GetNextRunTime(nextRunTime, 0);

        Assert.AreEqual(
            new DateTimeOffset(nextRunTime.AddSeconds(schedule.MaxRerunWaitInSeconds)),
            result
        );
    }

    /// <summary>
    /// With RunAllDay set, a 03:00 time falls outside any working hours yet is expected to come
    /// back unchanged.
    /// </summary>
    [TestMethod]
    public void AdjustNextRunTime_RunAllDay_ReturnsOriginalTime()
    {
        var schedule = new RunContinuouslySchedule
        {
            RunAllDay = true
        };

        var nextRunTime = new DateTime(2023, 1, 1, 3, 0, 0);
        var result = schedule.AdjustNextRunTimeInRange(nextRunTime);

        Assert.AreEqual(new DateTimeOffset(nextRunTime), result);
    }

    /// <summary>
    /// With hours 9 to 17, a 03:00 time is before the window and is expected to move to 09:00 on
    /// the same day.
    /// </summary>
    [TestMethod]
    public void AdjustNextRunTime_NotRunAllDayOutsideRange_ReturnsLatestInRange()
    {
        var schedule = new RunContinuouslySchedule
        {
            RunAllDay = false,
            RangeStartHour = 9,
            RangeEndHour = 17
        };

        var nextRunTime = new DateTime(2023, 1, 1, 3, 0, 0);
        var result = schedule.AdjustNextRunTimeInRange(nextRunTime);

        Assert.AreEqual(
            new DateTimeOffset(new DateTime(2023, 1, 1, 9, 0, 0)),
            result
        );
    }

    /// <summary>
    /// With hours 9 to 17, a 13:00 time is already inside the window and is expected back as given.
    /// </summary>
    [TestMethod]
    public void AdjustNextRunTime_NotRunAllDayInsideRange_ReturnsOriginalTime()
    {
        var schedule = new RunContinuouslySchedule
        {
            RunAllDay = false,
            RangeStartHour = 9,
            RangeEndHour = 17
        };

        var nextRunTime = new DateTime(2023, 1, 1, 13, 0, 0);
        var result = schedule.AdjustNextRunTimeInRange(nextRunTime);

        Assert.AreEqual(new DateTimeOffset(nextRunTime), result);
    }
}
