/*
 * Shows the cache status for the deployments selected in the deployment control and reports any
 * exception in an error box. Unlike the refresh command, it does not check IsServerDown; it needs
 * only a non-null control with a selection.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DeploymentCommandShowCacheStatus : VirtualModelDeploymentCommandBase
    {
        public DeploymentCommandShowCacheStatus()
        {
            Descriptor = Localizable.Commands.VirtualModelDeploymentListCommandShowCacheStatus;
            ToolbarImage = IconManager.GetImage(Localizable.Images.CacheStatus16);
        }

        public override bool PopupEnabled
        {
            get
            {
                // With a null control, the nullable comparison is false, so both PopupEnabled and
                // Enabled turn false.
                return DeploymentControl?.SelectedDeploymentCount > 0;
            }
        }

        public override bool Enabled
        {
            get { return PopupEnabled; }
        }

        protected override void Perform()
        {
            try
            {
                DeploymentControl?.ShowCacheStatus();
            }
            catch (System.Exception e)
            {
                InfoBox.ShowError(e);
            }
        }
    }
}
