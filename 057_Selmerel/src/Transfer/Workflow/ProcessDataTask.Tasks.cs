/*
 * Background task contract extended with a parameterless UpdateMonitoringInfo call.
 */
using System.Xml.Serialization;
using Encoding = System.Text.Encoding;
using Selmerel.Core;
using Selmerel.Core.Files;
using Timer = System.Timers.Timer;

namespace Selmerel.Transfer.Workflow
{
    public interface IBackGroundTaskImpWithMonitoringInfo : IBackgroundTaskImp
    {
        void UpdateMonitoringInfo();
    }
}
