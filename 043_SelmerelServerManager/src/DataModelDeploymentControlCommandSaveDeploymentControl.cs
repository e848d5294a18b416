/*
 * Saves the current deployment asynchronously. The command is offered whenever a current
 * deployment exists, but is enabled only while the server is up.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Localization;

using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DataModelDeploymentControlCommandSaveDeploymentControl : DataModelDeploymentControlCommandBase
    {
        public DataModelDeploymentControlCommandSaveDeploymentControl()
        {
            Descriptor = Localizable.Commands.DeploymentCommandSaveDeployment;
            MenuImage = IconManager.GetImage(Localizable.Images.Save16_Image);
            ToolbarImage = MenuImage;
            IsAsync = true;
        }

        /// <summary>
        /// Depends on CurrentDeployment being set, not on the selection count that the users-access
        /// and log commands test.
        /// </summary>
        public override bool PopupEnabled => DeploymentControl.CurrentDeployment != null;

        public override bool Enabled => PopupEnabled && !IsServerDown();

        protected override async Task PerformAsync()
        {
            try
            {
                await DeploymentControl.SaveCurrentDeployment();
            }
            catch (Exception)
            {
            }
        }
    }
}
