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

}
