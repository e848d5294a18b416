/*
 * Two choices for restarting work: Resume, which is the zero default, or Rerun.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer.Workflow
{
    public enum ResumeActionType
    {
        Resume,
        Rerun
    }
}
