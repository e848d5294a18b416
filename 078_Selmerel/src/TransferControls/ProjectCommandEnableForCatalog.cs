/*
 * Makes the selected file a catalog item. Enabled needs only the base checks and a file name
 * allowed as a catalog document. PerformAsync resolves the path and runs the controller's enable
 * call on a worker thread. If a catalog file comes back, it is added to the project, and then the
 * project is refreshed. Any exception is shown as a plain message.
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
    internal class ProjectCommandEnableForCatalog : ProjectExplorerCommandBase
    {
        /// <summary>
        /// Created once in the constructor and shared by every run.
        /// </summary>
        ResourceCatalogClientController _CatalogController;
        public ProjectCommandEnableForCatalog()
        {
            _CatalogController = new ResourceCatalogClientController();
            Descriptor = Localizable.Commands.ProjectCommandEnableFileAsCatalogItem;
            var image = IconManager.GetImage(Localizable.Images.CatalogActive);
            ToolbarImage = image;
            MenuImage = image;
            IsAsync = true;
        }

        protected override async Task PerformAsync()
        {
            try
            {
                string filePath = Project.Current.GetPath(SelectedFile);

                // A non-empty returned pair is handed to AddCatalogFileInProject, which runs back
                // on the calling context, not the worker thread.
                var content = await Task.Run(() => _CatalogController.EnableFileAsCatalogItem(filePath));
                // A null or empty key means no catalog file came back, so nothing is added, but
                // the project is still refreshed.
                if (!string.IsNullOrEmpty(content.Key))
                    _CatalogController.AddCatalogFileInProject(content.Key, content.Value);
                await Controller.RefreshProjectAsync(true);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.Show(ex.Message);
            }
        }

        public override bool Enabled
        {
            get { return base.Enabled && IsValidFile(); }
        }

        private ProjectItemFile SelectedFile => (ProjectItemFile)CurrentItem;

        private bool IsValidFile() { return SelectedFile.Name.IsAllowedCatalogDocument(); }
    }
}
