using System.Xml.Serialization;
using Encoding = System.Text.Encoding;
using Selmerel.Core;
using Selmerel.Core.Features;
using Selmerel.Core.Files;
using Selmerel.Core.Log;
using Selmerel.DataTransfer.Sdk;
using Selmerel.DLL;
using Selmerel.Transfer.Distribution;
using Selmerel.Transfer.Process;
using Timer = System.Timers.Timer;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// Background task implementation that can also refresh its monitoring info.
    /// </summary>
    public interface IBackGroundTaskImpWithMonitoringInfo : IBackgroundTaskImp
    {
        void UpdateMonitoringInfo();
    }
}
