using System;
using System.Xml.Serialization;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using System.Runtime.Serialization;

namespace Selmerel.Core
{
    /// <summary>
    /// Run once the specified time elapses.
    /// </summary>
    [Serializable]
    public class RunOnceSchedule : Schedule
    {
        /// <summary>
        /// Not persisted. A deserializer that calls the parameterless constructor leaves it true.
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        public bool RunNow;

        public RunOnceSchedule()
        {
            RunNow = true;
        }

        public RunOnceSchedule(bool runNow)
        {
            RunNow = runNow;
        }

        #region Serialized Properties

        [XmlAttribute]
        public DateTimeOffset StartTime = GetCurrentTimeLocal();

        /// <summary>
        /// Gets or sets a value indicating whether [task started].
        /// </summary>
        /// <value><c>true</c> if [task started]; otherwise, <c>false</c>.</value>
        public bool TaskStarted { get; set; }
        #endregion

        #region Schedule Overrides

        public override string GetScheduleDetail()
        {
            return string.Format(SchedulerResources.RunOnceOn0At1, StartTime.ToString(DateFormat),
                StartTime.ToString(TimeFormat));
        }

        protected override DateTimeOffset GetNextTimerLocal(DateTimeOffset lastRun)
        {
            // The run happens at StartTime, also when StartTime is moved past the last run. After
            // that run this returns the latest possible time, so the schedule is not due again.
            if (lastRun == DateTimeOffset.MinValue || StartTime > lastRun)
            {
                return StartTime;
            }

            return DateTimeOffset.MaxValue;
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // A start time in the past is accepted only when RunNow is set.
            if (StartTime < GetCurrentTimeLocal() && !RunNow)
                context.Messages.Add(new VerificationError(Messages.RunOnceScheduleCannotBeInPast.Text));
        }

        #endregion
    }
}
