/*
 * Base background task contract with StartTask, plus a variant that also returns its result as an
 * XML string.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataTransfer;
using Timer = System.Timers.Timer;

namespace Selmerel.Transfer.Workflow
{
    public interface IBackgroundTaskImp : IProcessor
    {
        void StartTask();
    }

    public interface IBackgroundTaskImpWithResult : IBackgroundTaskImp
    {
        string GetTaskResultXml();
    }
}
