using System;
namespace Selmerel.Core
{
    /// <summary>
    /// Always returns a NextTimer of DateTimeOffset.MaxValue.
    /// </summary>
    [Serializable]
    public class NullSchedule : Schedule
    {
        /// <summary>
        /// Gets the detail of this <see cref="NullSchedule"/>.
        /// </summary>
        /// <value>The detail.</value>
        public override string Detail
        {
            // There is nothing to describe because this schedule never fires.
            get { return string.Empty;}
        }

        protected override DateTimeOffset GetNextTimerLocal(DateTimeOffset lastRun)
        {
            // A value far in the future, so IsDue stays false.
            return Schedule.DateTimeMaxValue;
        }
    }
}
