/*
 * Context command bound to one commit when it is constructed: performing it writes that commit's
 * SHA to the client clipboard, and any exception, such as a clipboard failure, appears as an error
 * toast.
 */
using System;
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using ICommand = Selmerel.Core.ICommand;

namespace Selmerel.QueryEditor
{
    internal class GitCommandCopyCommitIdToClipboard : GitHistoryCommandBase
    {
        /// <summary>
        /// Fixed per instance; the history menu builder creates a new command for each commit it
        /// shows.
        /// </summary>
        private readonly GitCommit _Commit;

        public GitCommandCopyCommitIdToClipboard(GitCommit commit)
        {
            Name = nameof(GitCommandCopyCommitIdToClipboard);
            Descriptor = Localizable.Commands.GitCommandCopyCommitIdToClipboard;
            var image = IconManager.GetImage(Localizable.Images.Copy16);
            MenuImage = ToolbarImage = image;
            _Commit = commit;
        }

        protected override void Perform()
        {
            try
            {
                JaldaLinContext.Client.ClipboardManager.SetText(_Commit.CommitSha);
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }
    }
}
