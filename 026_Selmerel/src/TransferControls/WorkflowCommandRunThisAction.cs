/*
 * Starts the current workflow with the RunThisAction run type for the selected action; the base
 * class does the launch.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public class WorkflowCommandRunThisAction : WorkflowStartCommandBase
    {
        public WorkflowCommandRunThisAction()
        {
            Descriptor = Localizable.Commands.WorkflowCommandRunThisAction;
        }

        protected override WorkflowRunType RunType => WorkflowRunType.RunThisAction;
    }
}
