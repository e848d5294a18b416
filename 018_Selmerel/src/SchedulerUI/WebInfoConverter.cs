using System;
using Selmerel.Core;

namespace Selmerel.SchedulerUI
{
    /// <summary>
    /// Converter for WebConnectInfo parameter values, for display.
    /// </summary>
    public class WebInfoConverter : BaseConverter
    {
        public override Type DataType => typeof(WebConnectInfo);
    }
}
