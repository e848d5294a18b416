/*
 * Wraps one monthly variant object, the day-of-month variant by default, and passes detail text,
 * verification and next-run timing to it. The XmlInclude attributes let the XML serializer
 * recognise either variant stored in the field.
 */
namespace Selmerel.Core
{
    using System;
    using System.Xml.Serialization;

    [XmlInclude(typeof(MonthlyScheduleDayOfMonth))]
    [XmlInclude(typeof(MonthlyScheduleWeekdayOfMonth))]
    [Serializable]
    public class MonthlySchedule : Schedule
    {
        public MonthlySchedule()
        {
        }

        public MonthlyScheduleBase MonthlyScheduleBase = new MonthlyScheduleDayOfMonth();

        public override string GetScheduleDetail()
        {
            // Returns null when the field holds no variant.
            return MonthlyScheduleBase?.GetScheduleDetail();
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object? contextType = null)
        {
            MonthlyScheduleBase.Verify(context);
        }

        protected override DateTimeOffset GetNextTimerLocal(DateTimeOffset lastRun)
        {
            // The variant's CalculateNextTimerUtc result is moved to the local offset before it is
            // returned.
            return MonthlyScheduleBase.CalculateNextTimerUtc(lastRun).ToLocalTime();
        }
    }
}
