/*
 * Deletes a branch after a yes/no confirmation, refreshes the Git dock windows and reports the
 * outcome by toast. The remote flag only picks the wording of the confirmation; the delete call
 * itself receives just the branch name.
 */
using System.Windows;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandDeleteBranch : GitBranchCommandBase
{
    private readonly string _BranchName;
    private readonly bool _IsEnabled;
    private readonly bool _IsRemote;

    public GitCommandDeleteBranch(string branchName, bool isRemote)
    {
        _BranchName = branchName;
        _IsRemote = isRemote;
        // Fixed at construction: the branch that is current at that moment cannot be deleted
        // through this instance.
        _IsEnabled = !IsCurrentBranch(_BranchName);

        Name = "GitCommandDeleteBranch";

        Descriptor = Localizable.Commands.GitCommandDeleteBranch;
        var icon = IconManager.GetImage(Localizable.Images.GitDelete, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    public override bool Enabled => base.Enabled && _IsEnabled;

    protected override async void Perform()
    {
        try
        {
            // Any answer other than Yes ends the command with no change and no toast.
            if (InfoBoxWPF.ShowYesNo(GetConfirmationMessage()) != MessageBoxResult.Yes)
                return;

            GitController.DeleteBranch(_BranchName);

            await _BrowsersManager.RefreshGitDockWindows();

            ToastNotification.ShowSuccess(Localizable.Messages.GitDeleteBranchOnSuccessMessage.Text);
        }
        catch (Exception exc)
        {
            // Unlike checkout, a failure here shows the error without refreshing the dock windows.
            ToastNotification.ShowError(exc);
        }
    }

    /// <summary>
    /// Example: with isRemote true and branch "dev", the remote template is chosen and "dev" fills
    /// its first placeholder.
    /// </summary>
    private string GetConfirmationMessage() =>
        string.Format(
            _IsRemote
                ? Localizable.Messages.GitDeleteRemoteBranchConfirmationMessageP0.Text
                : Localizable.Messages.GitDeleteLocalBranchConfirmationMessageP0.Text,
            _BranchName
        );
}
