/*
 * Menu command that closes the current Git repository through the shared repository manager,
 * passing true to CloseRepository, and shows any exception as an error toast.
 */
using System;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using ICommand = Selmerel.Core.ICommand;

namespace Selmerel.QueryEditor
{
    internal class GitCommandCloseRepository : GitCommandBase
    {
        public GitCommandCloseRepository()
        {
            Name = nameof(GitCommandCloseRepository);
            Descriptor = Localizable.Commands.GitCommandCloseRepository;
            var image = IconManager.GetImage(Localizable.Images.CloseProject16);
            MenuImage = ToolbarImage = image;
        }

        /// <summary>
        /// This is async void, so nothing awaits it, and any exception from CloseRepository has to
        /// be caught here or it would go unobserved.
        /// </summary>
        protected override async void Perform()
        {
            try
            {
                await _RepositoryManager.CloseRepository(true);
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

    }
}
