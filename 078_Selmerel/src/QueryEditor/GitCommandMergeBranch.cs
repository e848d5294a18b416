/*
 * Merges from a source branch, reached either from a top menu with no source or from the branch
 * tree with a named source. With no source, a dialog picks the branch; with one, a confirmation is
 * asked and an activity indicator is shown. After the merge the Git dock windows are refreshed,
 * and the progress bar is hidden on both success and failure.
 */
using System.Windows;
using Application = System.Windows.Application;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandMergeBranch : GitBranchCommandBase
{
    private readonly bool _IsEnabled;
    private readonly string _SourceBranchName;

    public GitCommandMergeBranch(string? sourceBranchName)
    {
        // Null becomes empty, so a single IsNullOrEmpty check drives the enabled rule, the
        // descriptor and the dialog route.
        _SourceBranchName = sourceBranchName ?? string.Empty;
        // Example: a null or "" source is enabled; "main" while "main" is current is disabled; any
        // other name is enabled.
        _IsEnabled = string.IsNullOrEmpty(_SourceBranchName) || !IsCurrentBranch(_SourceBranchName);

        Name = "GitCommandMergeBranch";

        Descriptor = string.IsNullOrEmpty(_SourceBranchName)
            ? Localizable.Commands.GitCommandMergeFromTopMenu
            : Localizable.Commands.GitCommandMergeFromBranchTree;

        var icon = IconManager.GetImage(Localizable.Images.Merge, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    public override bool Enabled => base.Enabled && _IsEnabled;

    protected override async void Perform()
    {
        try
        {
            // The dialog route is taken only while the source name is empty. The branch chosen
            // in the dialog is kept in a local, so reusing this instance shows the dialog again.
            var sourceBranchName = _SourceBranchName;
            if (string.IsNullOrEmpty(sourceBranchName))
            {
                var form = new GitMergeBranchFormWPF { WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Application.Current.MainWindow };

                if (form.ShowDialog() != true)
                {
                    return;
                }

                sourceBranchName = form.SelectedBranchName;
            }
            else
            {
                if (InfoBoxWPF.ShowYesNo(Localizable.Messages.GitMergeConfirmationMessage.Text)
                    != MessageBoxResult.Yes)
                    return;

                IdeManager.Instance.Form.ShowActivityIndicator();
                // Progress starts at 0 under the merging label; only this branch-tree route shows
                // the indicator before the merge.
                _activityIndicatorUpdate.UpdateProgress(Localizable.Strings.Merging, 0);
            }

            // The merge runs synchronously on the calling thread, between the progress start and
            // the refresh.
            GitController.MergeFromBranch(sourceBranchName);

            await _BrowsersManager.RefreshGitDockWindows();

            _activityIndicatorUpdate.HideProgressBar(Localizable.Strings.Finished);
            ToastNotification.ShowSuccess(Localizable.Messages.GitMergeOnSuccessMessage.Text);
        }
        catch (Exception exc)
        {
            // The exception message becomes the final progress text before the views refresh and
            // the error toast appears.
            _activityIndicatorUpdate.HideProgressBar(exc.Message);
            await _BrowsersManager.RefreshGitDockWindows();
            ToastNotification.ShowError(exc);
        }
    }
}
