using Selmerel.Core;
using Selmerel.Core.Log;
using Selmerel.Core.Logging;
using Selmerel.DataTransfer;
using Selmerel.Server;
using Selmerel.Transfer.Exceptions;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// Chooses between resuming and rerunning a job.
    /// </summary>
    public enum ResumeActionType
    {
        Resume,
        Rerun
    }
}
