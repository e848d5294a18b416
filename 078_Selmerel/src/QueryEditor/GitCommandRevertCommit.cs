/*
 * Reverts one commit, chosen by SHA, through GitController while a progress indicator is shown. It
 * then refreshes the Git changes browser and, if the selected document is the history window, that
 * window's view. The command is enabled only when the base command is enabled and the commit was a
 * merge commit at construction time.
 */
using System;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor.Git;
using Selmerel.Core.Versioning.Git;
using Selmerel.QueryEditor.Git.Managers;
using Selmerel.WindowsControls;
using ICommand = Selmerel.Core.ICommand;

namespace Selmerel.QueryEditor
{
    internal class GitCommandRevertCommit : GitHistoryCommandBase
    {
        private readonly GitCommit _Commit;
        private readonly bool _IsEnabled;

        public GitCommandRevertCommit(GitCommit commit)
        {
            Name = nameof(GitCommandRevertCommit);
            Descriptor = Localizable.Commands.GitCommandRevertCommit;
            var image = IconManager.GetImage(Localizable.Images.GitRollback);
            MenuImage = ToolbarImage = image;
            _Commit = commit;
            // Worked out once here; later changes to the commit object do not affect Enabled.
            _IsEnabled = _Commit.CommitType == GitCommitType.MergeCommit;
        }

        public override bool Enabled => base.Enabled && _IsEnabled;

        protected override async void Perform()
        {
            try
            {
                // The activity indicator is shown before the revert starts, so the progress text
                // is visible while Revert runs.
                IdeManager.Instance.Form.ShowActivityIndicator();
                _activityIndicatorUpdate
                    .UpdateProgress(Localizable.Strings.Reverting, 0);
                // Revert runs synchronously before the first await.
                GitController.Revert(_Commit.CommitSha);

                await _BrowsersManager.RefreshGitChangesControl();
                if (IdeManager.Instance.SelectedDocument is not DocumentWindowGitHistoryWPF documentGitHistory)
                    return;

                await documentGitHistory.RefreshView();
                _activityIndicatorUpdate.HideProgressBar(Localizable.Strings.Finished);
            }
            catch (Exception e)
            {
                // On failure the progress bar closes with the exception message instead of the
                // finished text, and the error also appears as a toast.
                _activityIndicatorUpdate.HideProgressBar(e.Message);
                ToastNotification.ShowError(e);
            }
        }
    }
}
