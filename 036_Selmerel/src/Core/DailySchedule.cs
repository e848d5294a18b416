/*
 * Wraps one daily variant object, every day by default, and passes detail text, verification and
 * next-run timing to it, so the variant held decides all of its behaviour.
 */
namespace Selmerel.Core
{
    using System;

    [Serializable]
    public class DailySchedule : Schedule
    {
        public DailySchedule()
        {
        }

        public DailyScheduleBase DailyScheduleBase = new DailyScheduleEveryDay();

        public override string GetScheduleDetail()
        {
            return DailyScheduleBase.GetScheduleDetail();
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object? contextType = null)
        {
            DailyScheduleBase.Verify(context);
        }

        protected override DateTimeOffset GetNextTimerLocal(DateTimeOffset lastRun)
        {
            // The variant's CalculateNextTimerUtc result is moved to the machine's local offset
            // with ToLocalTime before it is returned.
            return DailyScheduleBase.CalculateNextTimerUtc(lastRun).ToLocalTime();
        }
    }
}
