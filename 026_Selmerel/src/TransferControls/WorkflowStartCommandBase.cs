/*
 * The base of the commands that run a workflow from a chosen action. Perform takes the workflow
 * window that is selected in the IDE. It builds an archive of the flow and its dependencies, then
 * starts the transfer with the action name and the run type that the subclass gives. The window
 * must be a DocumentWindowWorkflowBaseWpf, or the cast throws.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public abstract class WorkflowStartCommandBase : FlowCommandBase
    {
        protected WorkflowDocumentBase WorkflowDocument => ((DocumentWindowWorkflowWpf)IdeManager.Instance.SelectedDocument).WorkflowDocument;

        protected abstract WorkflowRunType RunType { get; }

        protected override void Perform()
        {
            var workflowDocWindow = (DocumentWindowWorkflowBaseWpf)IdeManager.Instance.SelectedDocument;
            var document = workflowDocWindow.WorkflowDocument;
            var archive = LorlaviaArchive.BuildArchiveForFlowAndDependencies(document.Name, document);

            var filePath = workflowDocWindow.FileName;
            
            // An unsaved window has no file name, so its title text is used as the path instead.
            if (string.IsNullOrEmpty(filePath))
            {
                filePath = workflowDocWindow.Text;
            }

            try
            {
                TransferStarter.Start(document, filePath, archive, new WorkflowRunOptions
                {
                    ActionName = SelectedAction.Name,
                    RunType = RunType
                });
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
