using System;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    /// <summary>
    /// Real time job to start only when an event has been triggered
    /// </summary>
    [Serializable]
    public class RealTimeJobScheduleEvent : RealTimeScheduleBase
    {
        /// <summary>
        /// Gets the schedule detail.
        /// </summary>
        /// <returns></returns>
        public override string GetScheduleDetail()
        {
            // Description only. Start timing is inherited from RealTimeScheduleBase.
            return Strings.EventDrivenDataflow;
        }
    }
}
