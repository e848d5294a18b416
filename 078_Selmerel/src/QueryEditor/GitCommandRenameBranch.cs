/*
 * Renames a branch through a dialog that receives the current name, then refreshes the Git dock
 * windows and shows a success toast. Cancelling the dialog changes nothing.
 */
using System.Windows;
using Application = System.Windows.Application;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandRenameBranch : GitBranchCommandBase
{
    private readonly string _BranchName;

    public GitCommandRenameBranch(string branchName)
    {
        _BranchName = branchName;
        Name = "GitCommandRenameBranch";

        Descriptor = Localizable.Commands.GitCommandRenameBranch;
        var icon = IconManager.GetImage(Localizable.Images.Rename16, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    protected override async void Perform()
    {
        try
        {
            var form = new GitRenameBranchFormWPF(_BranchName) { WindowStartupLocation = WindowStartupLocation.CenterScreen, Owner = Application.Current.MainWindow };
            if (form.ShowDialog() != true)
            {
                return;
            }

            // The old name comes from construction and the new one from the dialog. On failure the
            // error toast appears without a refresh.
            GitController.RenameBranch(_BranchName, form.NewBranchName);
            await _BrowsersManager.RefreshGitDockWindows();

            ToastNotification.ShowSuccess(Localizable.Messages.GitBranchRenameOnSuccessMessage.Text);
        }
        catch (Exception exc)
        {
            ToastNotification.ShowError(exc);
        }
    }
}
