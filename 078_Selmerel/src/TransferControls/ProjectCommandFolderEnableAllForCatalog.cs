/*
 * Marks every allowed document under the selected folder as a catalog item, then registers the
 * resulting catalog files in the project. The walk is depth first, and each enable call runs on an
 * awaited thread-pool task. The pairs it returns are kept in _ItemsAdded. Only after the whole
 * walk are they passed to AddCatalogFileInProject, followed by a project refresh. An exception at
 * any step ends the run with a message box, so pairs gathered before it are not registered.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProjectCommandFolderEnableAllForCatalog : ProjectExplorerCommandBase
    {
        #region fields

        /// <summary>
        /// Created once per command instance and used both to enable files and to register their
        /// catalog files.
        /// </summary>
        ResourceCatalogClientController _CatalogController;
        /// <summary>
        /// This list is cleared at the start of each run, so it holds only pairs from the current
        /// run.
        /// </summary>
        List<KeyValuePair<string, string>> _ItemsAdded;

        #endregion

        #region Constructor

        public ProjectCommandFolderEnableAllForCatalog()
        {
            _CatalogController = new ResourceCatalogClientController();
            _ItemsAdded = new List<KeyValuePair<string, string>>();
            Descriptor = Localizable.Commands.ProjectCommandEnableAllFileAsCatalogItem;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.CatalogActive);
            IsAsync = true;
        }

        #endregion

        #region Perform

        protected override async Task PerformAsync()
        {
            try
            {
                _ItemsAdded.Clear();
                await EnableFolderItemsForCatalog(SelectedFolder);
                AddCatalogFilesInProject();
                await Controller.RefreshProjectAsync(true);
            }
            catch (Exception exception)
            {
                InfoBoxWPF.Show(exception.Message);
            }
        }

        /// <summary>
        /// Runs after the whole walk so that registration happens only once every file has been
        /// enabled. Blank keys are skipped here too.
        /// </summary>
        private void AddCatalogFilesInProject()
        {
            foreach (var item in _ItemsAdded)
            {
                if (!String.IsNullOrWhiteSpace(item.Key))
                {
                    _CatalogController.AddCatalogFileInProject(item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// Items whose path is not an allowed catalog document return before any controller call.
        /// </summary>
        private async Task EnableFileForCatalog(ProjectItem item)
        {
            string filePath = Project.Current.GetPath(item);
            if (!filePath.IsAllowedCatalogDocument())
            {
                return;
            }

            // The controller returns a key and value pair; only pairs with a non-blank key are
            // kept for registration.
            var (key, value) = await Task.Run(() => _CatalogController.EnableFileAsCatalogItem(filePath));

            if (!string.IsNullOrWhiteSpace(key))
            {
                _ItemsAdded.Add(new KeyValuePair<string, string>(key, value));
            }
        }


        /// <summary>
        /// A subfolder's contents are enabled before the subfolder itself is offered to
        /// EnableFileForCatalog.
        /// </summary>
        private async Task EnableFolderItemsForCatalog(ProjectItemFolder Folderitem)
        {
            foreach (ProjectItem item in Folderitem.Members)
            {
                if (item is ProjectItemFolder folder)
                {
                    await EnableFolderItemsForCatalog(folder);
                }

                await EnableFileForCatalog(item);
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
