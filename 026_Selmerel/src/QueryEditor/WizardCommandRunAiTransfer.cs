/*
 * F5 command that runs the selected AI flow. It packages the flow with its dependencies into an
 * archive and starts an asynchronous transfer under the flow's file name, or under the window text
 * for an unsaved flow. Flows with dependent objects are refused unless the license manager reports
 * an embedded server.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface.WPFWrappers.Helper;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;
public class WizardCommandRunAiTransfer : WizardCommandBase
{
    public WizardCommandRunAiTransfer()
    {
        Name = "RunAiSetting";
        Descriptor = Localizable.Commands.WizardCommandRunTransfer;
        var imageSource = IconManager.GetImage(Localizable.Images.Run16);
        ToolbarImage = MenuImage = imageSource;
        ShortcutKeys.Add(AKeys.F5);
        IsAsync = true;
    }
    public override bool Enabled
    {
        get
        {
            return IsAllowedDocumentWindow();
        }
    }

    /// <summary>
    /// Shown only for AI flow windows, which are the same documents for which
    /// WizardCommandRunTransfer hides itself.
    /// </summary>
    public override bool Visible
    {
        get
        {
            return base.Visible && IdeManager.Instance.SelectedDocument is DocumentWindowAiFlowWpf;
        }
    }

    private bool IsAllowedDocumentWindow()
    {
        return IdeManager.Instance.SelectedDocument is DocumentWindowAiFlowWpf;
    }

    protected override async Task PerformAsync()
    {
        try
        {
            if (IdeManager.Instance.SelectedDocument is not DocumentWindowAiFlowWpf window)
            {
                return;
            }

            var fileName = window.FileName;

            // An empty file name falls back to the window text, so unsaved flows still get a name.
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = window.Text;
            }  

            var aiFlow = window.AiDocument;

            if (!Packaging.PackageHelper.IsEmbeddedServer(JaldaLinContext.Client.LicenseManager) &&
                aiFlow.ContainsDependentObject())
            {
                InfoBoxWPF.ShowError(Localizable.Messages.StandAloneDocumentsPreviewNotSupportedOnRemoveServer.Text);
                return;
            }

            // The archive is keyed by the flow's Name, while the transfer uses the file name.
            byte[] package = LorlaviaArchive.BuildArchiveForFlowAndDependencies(aiFlow.Name, aiFlow);
            
            await TransferStarter.StartAsync(aiFlow, fileName, package);
        }
        catch (TransferException ex)
        {
            // Only TransferException is caught and shown; other exceptions propagate to the
            // caller.
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}
