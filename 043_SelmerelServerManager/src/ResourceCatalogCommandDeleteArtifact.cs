/*
 * A resource catalog command that deletes the selected artifact through the catalog manager.
 * Errors are shown in an error box.
 */
using Selmerel.WindowsControls;
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class ResourceCatalogCommandDeleteArtifact : ResourceCatalogCommandBase
    {
        public ResourceCatalogCommandDeleteArtifact(ServerBrowserControlWPF control) : base(control)
        {
            Descriptor = Localizable.Commands.CommandDelete;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.GitDelete);
        }

        /// <summary>
        /// Being async void, exceptions from the awaited deletion come back here and are caught.
        /// </summary>
        protected override async void Perform()
        {
            try
            {
                await _CatalogManager.DeleteArtifact();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }
    }
}
