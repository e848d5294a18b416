/*
 * Starts the current workflow with the StartAtAction run type for the selected action; the base
 * class does the launch.
 */
using Selmerel.Core;
using Selmerel.Localization;


namespace Selmerel.TransferControls
{
    public class WorkflowCommandStartAtAction : WorkflowStartCommandBase
    {
        public WorkflowCommandStartAtAction()
        {
            Descriptor = Localizable.Commands.WorkflowCommandStartAtAction;
        }

        protected override WorkflowRunType RunType => WorkflowRunType.StartAtAction;
    }
}
