/*
 * Runs the AI flow in the selected document in test mode, passing the test case named by TestCase.
 * It follows the same steps as the normal run command: a document type check, a fallback from file
 * name to window text, and a refusal of dependent objects outside an embedded server. An archive
 * of the flow and its dependencies then goes to the transfer starter, here with run options of
 * type Test. Unlike the normal run, it checks no login and stays enabled while the flow is
 * running.
 */
using System.Threading.Tasks;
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
using Selmerel.QueryEditor;

namespace Selmerel.TransferFlowUI;

public class AiFlowCommandExecuteTestMode : WizardCommandBase
{
    public AiFlowCommandExecuteTestMode()
    {
        Category = "AI";
        Name = "RunAiFlowTestMode";
        Descriptor = Commands.AiFlowCommandExecuteTestMode;
        MenuImage = ToolbarImage = IconManager.GetImage(Images.Run16);
        IsAsync = true;
    }


    public override bool Enabled
    {
        get
        {
            // Enabled for any AI flow window, whether or not it is running.
            if (IdeManager.Instance.SelectedDocument is not DocumentWindowAiFlowWpf) return false;
        
            return true;
        }
    }

    /// <summary>
    /// Not checked here; its value goes unchanged into the run options as the test case name.
    /// </summary>
    public string TestCase { get; set; }

    protected override async Task PerformAsync()
    {
        try
        {
            if (IdeManager.Instance.SelectedDocument is not DocumentWindowAiFlowWpf) return;
            // The cast is sound because of the type check on the line above.
            var document = (DocumentWindowAiFlowWpf)IdeManager.Instance.SelectedDocument;
            // Need the full name for remote execution
            var fileName = document.FileName;

            if (string.IsNullOrEmpty(fileName))
                fileName = document.Text;

            AiFlowDocument aiFlowdocument = document.AiDocument;

            if (!PackageHelper.IsEmbeddedServer(JaldaLinContext.Client.LicenseManager) && aiFlowdocument.ContainsDependentObject())
            {
                InfoBoxWPF.ShowError(Messages.StandAloneDocumentsPreviewNotSupportedOnRemoveServer.Text);
                return;
            }

            var standaloneFlow = aiFlowdocument!.Name;

            var archive = LorlaviaArchive.BuildArchiveForFlowAndDependencies(
                standaloneFlow,
                aiFlowdocument);

            // A test run with the chosen test case; the normal run command passes no options.
            var runOptions = new AiFlowRunOptions
            {
                RunType = AiFlowRunType.Test,
                TestCaseName = TestCase
            };

            await TransferStarter.StartAsync(aiFlowdocument, fileName, archive, runOptions);
        }
        catch (TransferException ex)
        {
            // Only transfer errors are caught; any other exception propagates to the caller.
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}
