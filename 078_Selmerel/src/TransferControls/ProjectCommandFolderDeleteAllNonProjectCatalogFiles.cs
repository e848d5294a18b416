/*
 * Deletes from disk the catalog file paired with each item under the selected folder, then
 * refreshes the project. The project items themselves are not removed through the controller. The
 * tree is walked depth first, and each deletion runs on a thread-pool task that is awaited before
 * the next one starts, so deletions happen one at a time. An exception stops the walk and is shown
 * as a message box.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProjectCommandFolderDeleteAllNonProjectCatalogFiles : ProjectExplorerCommandBase
    {

        #region Constructor

        public ProjectCommandFolderDeleteAllNonProjectCatalogFiles()
        {
            Descriptor = Localizable.Commands.ProjectCommandDeleteAllCatalogFilesNonProject;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.DeleteIcon);
            IsAsync = true;
        }

        #endregion

        #region Perform

        protected override async Task PerformAsync()
        {
            try
            {
                await DeleteCatalogFilesFromFolder(SelectedFolder);
                await Controller.RefreshProjectAsync(true);
            }
            catch (Exception exception)
            {
                InfoBoxWPF.Show(exception.Message);
            }
        }

        /// <summary>
        /// The catalog file path is derived from the item's project path. The path is read on the
        /// calling thread, and only the file deletion runs inside Task.Run.
        /// </summary>
        private async Task DeleteCatalogFile(ProjectItem item)
        {
            string filePath = Project.Current.GetPath(item);

            await Task.Run(() =>
            {
                FilePath.DeleteFileIfExists(ResourceCatalogPathHandler.GetCatalogFilePath(filePath), null);
            });
        }

        /// <summary>
        /// Subfolders are recursed into first and are then passed to DeleteCatalogFile themselves.
        /// </summary>
        private async Task DeleteCatalogFilesFromFolder(ProjectItemFolder Folderitem)
        {
            foreach (ProjectItem item in Folderitem.Members)
            {
                if (item is ProjectItemFolder folder)
                {
                    await DeleteCatalogFilesFromFolder(folder);
                }

                await DeleteCatalogFile(item);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Enabled also requires at least one direct member in the selected folder.
        /// </summary>
        public override bool Enabled => base.Enabled && FolderContainItems();

        private ProjectItemFolder SelectedFolder => (ProjectItemFolder)CurrentItem;


        #endregion

        #region Methods

        private bool FolderContainItems() => SelectedFolder.Members.Count > 0;

        #endregion

    }
}
