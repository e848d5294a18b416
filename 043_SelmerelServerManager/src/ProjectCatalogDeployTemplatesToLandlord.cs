/*
 * A resource catalog command that asks the catalog manager to deploy the selected project catalog
 * to the landlord with the tool flag set to false. Any failure is shown in an error box.
 */
using System;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ProjectCatalogDeployTemplatesToLandlord : ResourceCatalogCommandBase
    {
        public ProjectCatalogDeployTemplatesToLandlord(ServerBrowserControlWPF control) : base(control)
        {
            Descriptor = Localizable.Commands.CommandDeployTemplateToLandlord;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Deploy);
        }

        /// <summary>
        /// Being async void, the awaited call's exceptions return here and are caught below rather
        /// than lost.
        /// </summary>
        protected override async void Perform()
        {
            try
            {
                await _CatalogManager.DeployToLandlord(false);
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }
    }
}
