/*
 * A resource catalog command that deletes every artifact under the selected parent node through
 * the catalog manager. Errors are shown in an error box.
 */
using Selmerel.WindowsControls;
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class ResourceCatalogCommandDeleteAllFolderArtifacts : ResourceCatalogCommandBase
    {
        public ResourceCatalogCommandDeleteAllFolderArtifacts(ServerBrowserControlWPF control) :
            base(control)
        {
            Descriptor = Localizable.Commands.CommandDeleteAll;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.GitDelete);
        }

        /// <summary>
        /// Being async void, exceptions from the awaited deletion come back here and are caught.
        /// </summary>
        protected override async void Perform()
        {
            try
            {
                await _CatalogManager.DeleteAllArtifact();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }
    }
}
