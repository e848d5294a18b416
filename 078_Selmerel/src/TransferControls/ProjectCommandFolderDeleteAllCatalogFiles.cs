/*
 * Removes from the project every catalog document found anywhere under the selected folder.
 * PerformAsync clears the list field and walks the folder tree to fill it. It then deletes the
 * collected catalog items through the controller and refreshes the project. Any exception is shown
 * as a message box. Clearing the list at the start of each run keeps items from an earlier run
 * from being processed again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProjectCommandFolderDeleteAllCatalogFiles : ProjectExplorerCommandBase
    {
        #region fields

        /// <summary>
        /// Filled by the tree walk with every member of the folder, folders included; it is
        /// filtered only at delete time.
        /// </summary>
        private List<ProjectItem> _CatalogFilesToBeDeleted;

        #endregion

        #region Constructor

        public ProjectCommandFolderDeleteAllCatalogFiles()
        {
            Descriptor = Localizable.Commands.ProjectCommandDeleteAllCatalogFiles;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.DeleteIcon);
            _CatalogFilesToBeDeleted = new List<ProjectItem>();
            IsAsync = true;
        }

        #endregion

        #region Perform

        protected override async Task PerformAsync()
        {
            try
            {
                _CatalogFilesToBeDeleted.Clear();
                await DeleteCatalogFilesFromFolder(SelectedFolder);
                DeleteCatalogFiles();
                await Controller.RefreshProjectAsync(true);
            }
            catch (Exception exception)
            {
                InfoBoxWPF.Show(exception.Message);
            }
        }

        /// <summary>
        /// Skips null items and items whose path is null or not a catalog document, so collected
        /// folders and other files stay in the project.
        /// </summary>
        private void DeleteCatalogFiles()
        {
            foreach(ProjectItem projectItem in _CatalogFilesToBeDeleted)
            {
                if (projectItem != null)
                {
                    var filePath = Project.Current.GetPath(projectItem);

                    if (filePath != null && filePath.IsCatalogDocument())
                    {
                        Controller.Delete(projectItem);
                    }
                }
            }
        }

        /// <summary>
        /// Despite its name, this only gathers items and deletes nothing. It works depth first: a
        /// subfolder's members are added before the subfolder itself.
        /// </summary>
        private async Task DeleteCatalogFilesFromFolder(ProjectItemFolder Folderitem)
        {
            foreach (ProjectItem item in Folderitem.Members)
            {
                if (item is ProjectItemFolder folder)
                {
                    await DeleteCatalogFilesFromFolder(folder);
                }

                _CatalogFilesToBeDeleted.Add(item);
            }
        }
       
        #endregion

        #region Properties

        /// <summary>
        /// Enabled also requires the selected folder to have at least one direct member.
        /// </summary>
        public override bool Enabled => base.Enabled && FolderContainItems();

        /// <summary>
        /// The cast assumes the current explorer item is a folder.
        /// </summary>
        private ProjectItemFolder SelectedFolder => (ProjectItemFolder)CurrentItem;


        #endregion

        #region Methods

        private bool FolderContainItems() => SelectedFolder.Members.Count > 0;

        #endregion

    }
}
