/*
 * Shows the deployment log for the selected deployments and reports any exception in an error box.
 */
using System;
using Selmerel.Localization;

using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DeploymentControlCommandShowDeploymentControlLog : DataModelDeploymentControlCommandBase
    {
        public DeploymentControlCommandShowDeploymentControlLog()
        {
            Descriptor      = Localizable.Commands.VirtualModelDeploymentListCommandShowDeploymentLog;
            ToolbarImage    = IconManager.GetImage(Localizable.Images.DeploymentLog16);
        }

        /// <summary>
        /// Needs a control with at least one selected deployment and a running server. A missing
        /// control yields null &gt; 0, which is false, so IsServerDown is not called.
        /// </summary>
        public override bool PopupEnabled => DeploymentControl?.SelectedDeploymentCount > 0 && !IsServerDown();
        public override bool Enabled => PopupEnabled;

        protected override void Perform()
        {
            try
            {
                DeploymentControl?.ShowDeploymentLog();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }
    }
}
