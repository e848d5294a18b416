/*
 * Creates a branch through a dialog that can preselect the source branch, then refreshes the Git
 * dock windows and may check the new branch out locally. The success toast is shown after creation
 * and before the optional checkout.
 */
using System.Windows;
using Application = System.Windows.Application;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandNewBranch : GitBranchCommandBase
{
    private readonly string _SourceBranchName;

    public GitCommandNewBranch(string? sourceBranchName)
    {
        _SourceBranchName = sourceBranchName!;
        Name = "GitCommandNewBranch";

        Descriptor = Localizable.Commands.GitCommandNewBranch;
        var icon = IconManager.GetImage(Localizable.Images.GitNewBranch, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
        _SourceBranchName = sourceBranchName!;
    }

    protected override async void Perform()
    {
        try
        {
            var form = new GitCreateBranchFormWPF { WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Application.Current.MainWindow };
            // A null source leaves the dialog's own default selection in place.
            if (_SourceBranchName != null) form.SelectedBranchName = _SourceBranchName;

            if (form.ShowDialog() != true)
            {
                return;
            }

            // The new branch is based on whatever branch the user left selected, which may differ
            // from the preset source.
            GitController.CreateNewBranch(form.NewBranchName, form.SelectedBranchName);

            await _BrowsersManager.RefreshGitDockWindows();

            ToastNotification.ShowSuccess(Localizable.Messages.GitCreateBranchOnSuccessMessage.Text);

            if (!form.Checkout)
            {
                return;
            }

            // False selects the local checkout path. A failure here lands in the catch after the
            // creation toast has already been shown.
            await GitController.CheckOutBranch(form.NewBranchName, false);
            await _BrowsersManager.RefreshGitDockWindows();
        }
        catch (Exception exc)
        {
            // Refreshing on failure shows the repository as it stands, which may already include
            // the new branch.
            await _BrowsersManager.RefreshGitDockWindows();
            ToastNotification.ShowError(exc);
        }
    }
}
