/*
 * Runs the AI flow in the selected document as an asynchronous IDE command, which is enabled only
 * when that document is an AI flow window not already running. A run requires a logged-in user,
 * and outside an embedded server the flow must not contain dependent objects. The flow and its
 * dependencies are then packed into an archive and handed to the transfer starter with the
 * document's file name. Transfer errors are shown in an error box; other exceptions propagate.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Packaging;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using Selmerel.QueryEditor;

namespace Selmerel.TransferFlowUI;

public class AiFlowCommandExecute : WizardCommandBase
{
    public AiFlowCommandExecute()
    {
        Category = "AI";
        Name = "RunAiFlow";
        Descriptor = Commands.AiFlowCommandExecute;
        MenuImage = ToolbarImage = IconManager.GetImage(Images.Run16);
        IsAsync = true;
    }

    public override bool Enabled
    {
        get
        {
            if (IdeManager.Instance.SelectedDocument is not DocumentWindowAiFlowWpf { IsRunning: false }) return false;

            return true;
        }
    }

    protected override async Task PerformAsync()
    {
        try
        {
            // The type is re-checked at run time; unlike Enabled, this check does not test
            // IsRunning.
            if (IdeManager.Instance.SelectedDocument is not DocumentWindowAiFlowWpf wpf) return;

            if (!JaldaLinContext.IsUserLoggedIn)
            {
                InfoBoxWPF.ShowMessage(Messages.PleaseLoginToPerformAiTask.Text);
                return;
            }

            // Need the full name for remote execution
            var fileName = wpf.FileName;
            
            // When the file name is empty, the window text is used instead.
            if (string.IsNullOrEmpty(fileName))
                fileName = wpf.Text;

            AiFlowDocument document = wpf.AiDocument;

            // Dependent objects are accepted only with an embedded server; otherwise an error is
            // shown and nothing runs.
            if(!PackageHelper.IsEmbeddedServer(JaldaLinContext.Client.LicenseManager) && document.ContainsDependentObject())
            {
                InfoBoxWPF.ShowError(Messages.StandAloneDocumentsPreviewNotSupportedOnRemoveServer.Text);
                return;
            }

            var standaloneFlow = document!.Name;

            var archive = LorlaviaArchive.BuildArchiveForFlowAndDependencies(
                standaloneFlow,
                document);

            await TransferStarter.StartAsync(document, fileName, archive); 
        }
        catch (TransferException ex)
        {
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}
