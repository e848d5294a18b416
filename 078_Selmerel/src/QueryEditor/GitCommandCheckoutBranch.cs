/*
 * Checks out a local or remote branch, then refreshes the Git dock windows and shows a success or
 * error toast. Whether the command is offered is decided once, in the constructor.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandCheckoutBranch : GitBranchCommandBase
{
    private readonly string _BranchName;
    private readonly bool _IsEnabled;
    private readonly bool _IsRemote;

    public GitCommandCheckoutBranch(string branchName, bool isRemote)
    {
        _BranchName = branchName;
        _IsRemote = isRemote;
        // Computed once at construction, so later repository changes do not re-evaluate it. The
        // command is disabled when the branch is already current or when
        // GitController.IsCheckoutCompleted returns true.
        _IsEnabled = !IsCurrentBranch(_BranchName) && !GitController.IsCheckoutCompleted();

        Name = "GitCommandCheckoutBranch";

        Descriptor = Localizable.Commands.GitCommandCheckoutBranch;
        var icon = IconManager.GetImage(Localizable.Images.GitCheckout, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    public override bool Enabled => base.Enabled && _IsEnabled;

    protected override async void Perform()
    {
        try
        {
            await GitController.CheckOutBranch(_BranchName, _IsRemote);

            await _BrowsersManager.RefreshGitDockWindows();

            ToastNotification.ShowSuccess(Localizable.Messages.GitCheckoutOnSuccessMessage.Text);
        }
        catch (Exception exc)
        {
            // Refreshing here too keeps the dock windows in step with the repository even when the
            // checkout throws.
            await _BrowsersManager.RefreshGitDockWindows();
            ToastNotification.ShowError(exc);
        }
    }
}
