using System;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    /// <summary>
    /// Run as a SOAP service
    /// </summary>
    [Serializable]
    public class RealTimeJobScheduleSoap : RealTimeScheduleBase
    {
        public override string GetScheduleDetail()
        {
            // Description only. Start timing is inherited from RealTimeScheduleBase.
            return Strings.SOAPService;
        }
    }
}
