/*
 * Declares an F5 test-run command with the run image that is enabled and visible only while an AI
 * flow document window is selected.
 */
using Selmerel.Core;
using Selmerel.DataModel;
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
using System.ComponentModel;
using System.Windows;

namespace Selmerel.QueryEditor;
public class WizardCommandRunFlowTestMode : WizardCommandBase
{
    public WizardCommandRunFlowTestMode()
    {
        Name = "RunTestSetting";
        Descriptor = Localizable.Commands.WizardCommandRunTestTransfer;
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

    /// <summary>
    /// Unlike WizardCommandRunAiTransfer, visibility ignores base.Visible and depends only on the
    /// selected document.
    /// </summary>
    public override bool Visible
    {
        get
        {
            return IsAllowedDocumentWindow();
        }
    }

    /// <summary>
    /// A type test on the current selection; a null selection gives false.
    /// </summary>
    private bool IsAllowedDocumentWindow()
    {
        return IdeManager.Instance.SelectedDocument is DocumentWindowAiFlowWpf;
    }

    protected override void Perform()
    {
    }

   
}
