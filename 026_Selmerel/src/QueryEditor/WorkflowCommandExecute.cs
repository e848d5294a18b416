/*
 * Runs the selected workflow document asynchronously. It resolves a name from the file name or
 * window text and packages the workflow with its dependencies before starting the transfer.
 * Workflows with dependent objects are refused when no embedded server is reported and the window
 * cannot preview remotely.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer.UiSupport;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPFWrappers.Helper;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;
public class WorkflowCommandExecute : WizardCommandBase
{
    public WorkflowCommandExecute()
    {
        // Overrides the Wizard category set by the base constructor.
        Category = "Workflow";
        Name = "RunWorkflow";
        Descriptor = Localizable.Commands.WorkflowCommandExecute;
        var imageSource = IconManager.GetImage(Localizable.Images.Run16);
        MenuImage = imageSource;
        ToolbarImage = imageSource;
        IsAsync = true;
    }

    public override bool Enabled => IdeManager.Instance.SelectedDocument is DocumentWindowWorkflowBaseWpf;

    protected override async Task PerformAsync()
    {
        try
        {
            if (IdeManager.Instance.SelectedDocument is not DocumentWindowWorkflowBaseWpf window)
            {
                return;
            }

            var fileName = window.FileName;

            if (string.IsNullOrEmpty(fileName))
            {
                fileName = window.Text;
            }

            var workflow = window.WorkflowDocument;

            // All three conditions must hold to refuse the run: an embedded server, a workflow
            // without dependent objects, or a window that can preview remotely each lets the run
            // proceed.
            if (!Packaging.PackageHelper.IsEmbeddedServer(JaldaLinContext.Client.LicenseManager) 
                && workflow.ContainsDependentObject() && !window.CanPreviewRemotely())
            {
                InfoBoxWPF.ShowError(Localizable.Messages.StandAloneDocumentsPreviewNotSupportedOnRemoveServer.Text);
                return;
            }

            byte[] package = LorlaviaArchive.BuildArchiveForFlowAndDependencies(workflow.Name, workflow);
            await TransferStarter.StartAsync(workflow, fileName, package);
        }
        catch (TransferException ex)
        {
            // Only TransferException is shown in a dialog; other exceptions propagate.
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}
