using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;

namespace Selmerel.Tests.Core;

[TestClass]
public class ScheduleTests
{
    /// <summary>
    /// A run-once schedule that has run at its start time is not due again.
    /// </summary>
    [TestMethod]
    public void ARunOnceScheduleIsNotDueAfterItHasRun()
    {
        var schedule = new RunOnceSchedule { StartTime = DateTimeOffset.Now.AddMinutes(-5) };

        Assert.IsFalse(schedule.IsDue(DateTimeOffset.Now.AddMinutes(-4)));
    }

    /// <summary>
    /// The cron hour field 0/3 means every third hour from hour 0, as */3 does.
    /// </summary>
    [TestMethod]
    public void ACronHourStepFromAStartValueRunsEveryNHours()
    {
        var schedule = ScheduleFactory.FromCron("15 0/3 * * *") as HourlySchedule;

        Assert.IsNotNull(schedule);
        Assert.AreEqual(RunPerHourType.EveryNHour, schedule.RunPerHourType);
        Assert.AreEqual(3, schedule.IntervalHours);
        Assert.AreEqual(15, schedule.StartMinute);
    }
}
