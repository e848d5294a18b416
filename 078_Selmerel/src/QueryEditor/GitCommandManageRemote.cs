/*
 * Opens the remote-management dialog centered on screen and owned by the main window. It refreshes
 * only the branches view, and only when the dialog is accepted.
 */
using System.Windows;
using Application = System.Windows.Application;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandManageRemote : GitCommandBase
{
    public GitCommandManageRemote()
    {
        Name = "GitCommandManageRemote";

        Descriptor = Localizable.Commands.GitCommandManageRemote;
        var icon = IconManager.GetImage(Localizable.Images.GitManageRemotes, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    protected override async void Perform()
    {
        try
        {
            var form = new GitManageRemoteFormWPF { WindowStartupLocation = WindowStartupLocation.CenterScreen, Owner = Application.Current.MainWindow };

            // ShowDialog returns a nullable bool, so both false and null skip the refresh.
            if (form.ShowDialog() != true)
            {
                return;
            }

            await _BrowsersManager.RefreshGitBranchesControl();
        }
        catch (Exception exc)
        {
            ToastNotification.ShowError(exc);
        }
    }
}
