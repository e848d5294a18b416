using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Process;
using Selmerel.DataTransfer.Sdk;
using Selmerel.DataTransfer.Sdk.Helpers;
using Selmerel.Logging;
using Timer = System.Timers.Timer;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// Background task started through StartTask.
    /// </summary>
    public interface IBackgroundTaskImp : IProcessor
    {
        void StartTask();
    }

    /// <summary>
    /// Result is returned as an XML string.
    /// </summary>
    public interface IBackgroundTaskImpWithResult : IBackgroundTaskImp
    {
        string GetTaskResultXml();
    }
}
