/*
 * Reloads the deployment list on the attached control and is offered in the popup only while the
 * server is up. An exception thrown during the call is shown in an error box.
 */
using System;
using Selmerel.Localization;

using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DeploymentControlCommandRefreshDeploymentControlList : DataModelDeploymentControlCommandBase
    {
        public DeploymentControlCommandRefreshDeploymentControlList()
        {
            Descriptor = Localizable.Commands.DataModelDeploymentListCommandRefresh;
            ToolbarImage = IconManager.GetImage(Localizable.Images.Refresh16);
        }

        public override bool PopupEnabled => !IsServerDown();

        protected override void Perform()
        {
            try
            {
                // The null-conditional call turns a missing control into a no-op.
                DeploymentControl?.RefreshItems();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }
    }
}
