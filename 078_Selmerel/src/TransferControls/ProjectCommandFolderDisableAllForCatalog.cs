/*
 * Turns off catalog membership for every item under the selected folder, then refreshes the
 * project. The walk is depth first. Each item, folders included, has its project path passed to
 * the catalog controller on a thread-pool task, which is awaited before the next item. An
 * exception anywhere stops the walk, and the remaining items are not processed. The message is
 * shown in a box.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProjectCommandFolderDisableAllForCatalog : ProjectExplorerCommandBase
    {
        #region fields

        /// <summary>
        /// Created once per command instance and reused for every item in every run.
        /// </summary>
        ResourceCatalogClientController _CatalogController;
   
        #endregion

        #region Constructor

        public ProjectCommandFolderDisableAllForCatalog()
        {
            _CatalogController = new ResourceCatalogClientController();
            Descriptor = Localizable.Commands.ProjectCommandDisableAllFileAsCatalogItem;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.CatalogInActive);
            IsAsync = true;
        }

        #endregion

        #region Perform

        protected override async Task PerformAsync()
        {
            try
            {
                await DisableFolderItemsForCatalog(SelectedFolder);
                await Controller.RefreshProjectAsync(true);
            }
            catch (Exception exception)
            {
                InfoBoxWPF.Show(exception.Message);
            }
        }

        /// <summary>
        /// The path is read on the calling thread; only the controller call runs inside Task.Run.
        /// </summary>
        private async Task DisableFileForCatalog(ProjectItem item)
        {
            string filePath = Project.Current.GetPath(item);

            await Task.Run(() =>
            {
                _CatalogController.DisableFileAsCatalogItem(filePath);
            });
        }

        /// <summary>
        /// A subfolder's contents are handled before the subfolder itself.
        /// </summary>
        private async Task DisableFolderItemsForCatalog(ProjectItemFolder Folderitem)
        {
            foreach (ProjectItem item in Folderitem.Members)
            {
                if (item is ProjectItemFolder folder)
                {
                    await DisableFolderItemsForCatalog(folder);
                }

                await DisableFileForCatalog(item);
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
