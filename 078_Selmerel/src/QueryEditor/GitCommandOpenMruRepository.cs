/*
 * Opens a repository taken from the recently used list by passing FilePath to the repository
 * manager. FilePath and ProjectPath start as empty strings and are set from outside through the
 * IFileOpenMruCommand members. Failures appear as an error toast.
 */
using System;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using ICommand = Selmerel.Core.ICommand;

namespace Selmerel.QueryEditor
{
    internal class GitCommandOpenMruRepository : GitCommandBase, IFileOpenMruCommand
    {
        public GitCommandOpenMruRepository()
        {
            Name = nameof(GitCommandOpenMruRepository);
            Descriptor = Localizable.Commands.GitCommandOpenRepository;
            var image = IconManager.GetImage(Localizable.Images.GitOpenRepository);
            MenuImage = ToolbarImage = image;
            FilePath = string.Empty;
            ProjectPath = string.Empty;
        }

        /// <summary>
        /// Always enabled, whatever the base class would report.
        /// </summary>
        public override bool Enabled => true;

        protected override async void Perform()
        {
            try
            {
                // FilePath is passed without a check, so an empty or null path goes straight to
                // OpenRepository, and any exception it throws becomes a toast.
                await _RepositoryManager.OpenRepository(FilePath);
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

        public string? FilePath { get; set; }
        public string? ProjectPath { get; set; }

    }
}
