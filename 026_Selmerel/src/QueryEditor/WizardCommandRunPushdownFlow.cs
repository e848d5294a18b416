/*
 * Ctrl+F5 command that runs the selected dataflow with push-down. It packages the dataflow and its
 * dependencies under the file name, or under the window text when unsaved, and starts the
 * push-down transfer. Besides the normal command shortcut, it registers its own key binding on the
 * main window, and that binding re-checks Enabled before calling Perform.
 */
using System;
using System.Linq;
using System.Windows;
using Application = System.Windows.Application;
using System.Windows.Input;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.Transfer.Server;
using Selmerel.TransferControls;
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPFWrappers.Helper;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

public class WizardCommandRunPushdownFlow : WizardCommandBase
{
    public WizardCommandRunPushdownFlow()
    {
        Name = "RunFlowPushDown";
        Descriptor = Localizable.Commands.WizardCommandRunFlowWithPushDown;
        var imageSource = IconManager.GetImage(Localizable.Images.RunPushdown16);
        ToolbarImage = MenuImage = imageSource;
        ShortcutKeys.Add(AKeys.Control | AKeys.F5);
        // Runs during construction, so the application's main window must already exist.
        SetInputBindings();                
    }

    private void SetInputBindings()
    {
        foreach (var shortcutKey in ShortcutKeys)
        {
            var keyGesture = WPFUIHelper.ParseKeyGesture(shortcutKey.ToString());
            // If a binding with an equal gesture already exists, it is left in place and none is
            // added, so whichever command bound the gesture first keeps it.
            var inputBinding = Application.Current.MainWindow.InputBindings.OfType<KeyBinding>()
                .FirstOrDefault(kb => WPFUIHelper.CheckIfGestureEqual(kb.Gesture, keyGesture));

            if (inputBinding == null)
            {
                var keyBinding = new KeyBinding(
                    new RelayCommand(OnShortcutInvoked), keyGesture);

                Application.Current.MainWindow.InputBindings.Add(keyBinding);
            }
        }
    }

    private void OnShortcutInvoked(object obj)
    {
        if (Enabled)
        {
            Perform();
        }
    }

    public override bool Enabled
    {
        get
        {
            // Plain dataflow windows are always enabled. R dataflow windows must also be fully
            // loaded and have either a current server URI or an embedded server.
            return IdeManager.Instance.SelectedDocument is DocumentWindowDataflowWpf dataFlow
                    || (IdeManager.Instance.SelectedDocument is DocumentWindowRDataflowWpf rDataflow
                        && !IdeManager.Instance.SelectedDocument.IsLoading
                        && (!string.IsNullOrEmpty(JaldaLinContext.Client.Servers.CurrentServerUri)
                            || JaldaLinContext.Client.Servers.Embedded is not null));
        }
    }

    protected override void Perform()
    {
        try
        {
            var window = (DocumentWindowDataflowBaseWpf)IdeManager.Instance.SelectedDocument;

            var fileName = window.FileName;

            if (string.IsNullOrEmpty(fileName))
            {
                fileName = window.Text;
            }

            var dataflow = window.DataflowDocument;

            byte[] package = LorlaviaArchive.BuildArchiveForFlowAndDependencies(fileName, dataflow);
            TransferStarter.StartPushDown(dataflow, fileName, package);
        }
        catch (Exception ex)
        {
            // Every exception, including a failed cast of the selection, is shown in an error
            // dialog.
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}
