/*
 * Shows the cache status for the selected deployments and reports any exception in an error box.
 */
using System;
using Selmerel.Localization;

using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DeploymentControlCommandShowCacheStatus : DataModelDeploymentControlCommandBase
    {
        public DeploymentControlCommandShowCacheStatus()
        {
            Descriptor = Localizable.Commands.VirtualModelDeploymentListCommandShowCacheStatus;
            ToolbarImage = IconManager.GetImage(Localizable.Images.CacheStatus16);
        }

        /// <summary>
        /// Depends only on a selection existing, not on the server state. With no control, null
        /// &gt; 0 is false and the command is disabled.
        /// </summary>
        public override bool PopupEnabled => DeploymentControl?.SelectedDeploymentCount > 0;
        public override bool Enabled => PopupEnabled;

        protected override void Perform()
        {
            try
            {
                DeploymentControl?.ShowCacheStatus();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }
    }
}
