/*
 * Declares the F5 run command for dataflow, workflow, R dataflow and AI flow windows, keeping it
 * hidden while an AI flow window is selected.
 */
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
public class WizardCommandRunTransfer : WizardCommandBase
{
    public WizardCommandRunTransfer()
    {
        Name = "RunSetting";
        Descriptor = Localizable.Commands.WizardCommandRunTransfer;
        var imageSource = IconManager.GetImage(Localizable.Images.Run16);
        ToolbarImage = MenuImage = imageSource;
        ShortcutKeys.Add(AKeys.F5);
    }

    public override bool Enabled
    {
        get
        {
            return IsAllowedDocumentWindow();
        }
    }

    public override bool Visible
    {
        get
        {
            // With an AI flow selected, the command is enabled but not shown, leaving that
            // document to WizardCommandRunAiTransfer, which is visible only there.
            return base.Visible && IdeManager.Instance.SelectedDocument is not DocumentWindowAiFlowWpf;
        }
    }

    private bool IsAllowedDocumentWindow()
    {
        // Any other document type, or no selection, leaves the command disabled.
        var doc = IdeManager.Instance.SelectedDocument;

        var isAllowedDocument = doc is DocumentWindowDataflowWpf
        || doc is DocumentWindowWorkflowBaseWpf
        || doc is DocumentWindowRDataflowWpf
        || doc is DocumentWindowAiFlowWpf;

        return isAllowedDocument;
    }

    protected override void Perform()
    {
    }    
}
