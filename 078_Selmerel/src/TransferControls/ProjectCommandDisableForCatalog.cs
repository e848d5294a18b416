/*
 * Turns off the selected file as a catalog item. The command is enabled only for file names
 * allowed as catalog documents that already have a catalog file at the path
 * ResourceCatalogPathHandler computes. PerformAsync runs the controller's disable call on a worker
 * thread and then refreshes the project. Failures are shown as a plain message.
 */
using Selmerel.IDE;
using Selmerel.Versioning;
using Selmerel.DataContracts;
using Selmerel.Core;
using Selmerel.WindowsControls;
using System;
using System.Threading.Tasks;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal class ProjectCommandDisableForCatalog : ProjectExplorerCommandBase
    {
        /// <summary>
        /// Created once in the constructor and reused by every run of this command.
        /// </summary>
        ResourceCatalogClientController _CatalogController;
        public ProjectCommandDisableForCatalog()
        {
            _CatalogController = new ResourceCatalogClientController();
            Descriptor = Localizable.Commands.ProjectCommandDisableFileAsCatalogItem;
            var image = IconManager.GetImage(Localizable.Images.CatalogInActive);
            ToolbarImage = image;
            MenuImage = image;
            IsAsync = true;
        }

        protected override async Task PerformAsync()
        {
            try
            {
                var filePath = Project.Current.GetPath(SelectedFile);
                await Task.Run(() => _CatalogController.DisableFileAsCatalogItem(filePath));
                await Controller.RefreshProjectAsync(true);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.Show(ex.Message);
            }
        }

        public override bool Enabled
        {
            get { return base.Enabled && IsValidFile() && IsCatalogFilePresent(); }
        }

        private ProjectItemFile SelectedFile => (ProjectItemFile)CurrentItem;

        /// <summary>
        /// This reads the file system each time Enabled is evaluated.
        /// </summary>
        private bool IsCatalogFilePresent()
        {
            return ResourceCatalogPathHandler.GetCatalogFilePath(Project.Current.GetPath(SelectedFile)).FileExists();
        }

        private bool IsValidFile() { return SelectedFile.Name.IsAllowedCatalogDocument(); }
    }
}
