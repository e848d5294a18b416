/*
 * Always-enabled command that asks the user for a folder through GetDirectory and opens it as a
 * Git repository, showing any exception as an error toast.
 */
using System;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using ICommand = Selmerel.Core.ICommand;

namespace Selmerel.QueryEditor
{
    internal class GitCommandOpenRepository : GitCommandBase
    {
        public GitCommandOpenRepository()
        {
            Name = nameof(GitCommandOpenRepository);
            Descriptor = Localizable.Commands.GitCommandOpenRepository;
            var image = IconManager.GetImage(Localizable.Images.GitOpenRepository);
            MenuImage = ToolbarImage = image;
        }

        public override bool Enabled => true;

        protected override async void Perform()
        {
            try
            {
                var folderPath = GetDirectory(Localizable.Strings.BrowseGitRepository, Core.FileUsage.Read);
                // An empty or null result means no folder was picked, so nothing is opened.
                if (string.IsNullOrEmpty(folderPath))
                    return;
                await _RepositoryManager.OpenRepository(folderPath);
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }
    }
}
