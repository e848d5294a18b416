/*
 * Starts the current workflow with the RunUptoAction run type for the selected action; the base
 * class does the launch.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public class WorkflowCommandRunUpto : WorkflowStartCommandBase
    {
        public WorkflowCommandRunUpto()
        {
            Descriptor = Localizable.Commands.WorkflowCommandRunUpto;
        }

        protected override WorkflowRunType RunType => WorkflowRunType.RunUptoAction;
    }
}
