/*
 * Opens the deployment log for the selected deployments and shows any exception in an error box.
 * Enabled and PopupEnabled both need a non-null control, at least one selected deployment and
 * IsServerDown returning false.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DeploymentCommandShowDeploymentLog : VirtualModelDeploymentCommandBase
    {
        public DeploymentCommandShowDeploymentLog()
        {
            Descriptor = Localizable.Commands.VirtualModelDeploymentListCommandShowDeploymentLog;
            ToolbarImage = IconManager.GetImage(Localizable.Images.DeploymentLog16);
        }

        public override bool PopupEnabled
        {
            get
            {
                // The null check comes first, so the short-circuiting && never reads
                // SelectedDeploymentCount from a null control, and IsServerDown is asked only once
                // a selection exists.
                return DeploymentControl != null &&
                       DeploymentControl.SelectedDeploymentCount > 0
                       && !IsServerDown();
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
                DeploymentControl?.ShowDeploymentLog();
            }
            catch (System.Exception e)
            {
                InfoBox.ShowError(e);
            }
        }
    }
}
