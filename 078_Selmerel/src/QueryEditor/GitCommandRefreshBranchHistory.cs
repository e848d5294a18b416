/*
 * Refreshes the Git history view, but only when the selected document window is a
 * DocumentWindowGitHistoryWPF; otherwise it does nothing, and it shows errors as a toast.
 */
using System;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor.Git;
using Selmerel.WindowsControls;
using ICommand = Selmerel.Core.ICommand;

namespace Selmerel.QueryEditor
{
    internal class GitCommandRefreshBranchHistory : GitHistoryCommandBase
    {
        public GitCommandRefreshBranchHistory()
        {
            Name = nameof(GitCommandRefreshBranchHistory);
            Descriptor = Localizable.Commands.GitCommandRefreshBranchHistory;
            var image = IconManager.GetImage(Localizable.Images.Refresh16);
            MenuImage = ToolbarImage = image;
        }

        protected override async void Perform()
        {
            try
            {
                // The `is not` pattern both tests the type and binds documentGitHistory, which is
                // used after the early return.
                if (IdeManager.Instance.SelectedDocument is not DocumentWindowGitHistoryWPF documentGitHistory)
                    return;

                await documentGitHistory.RefreshView();
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

    }
}
