/*
 * Reloads the deployment control's item list and shows any exception in an error box. The popup
 * entry is offered only while IsServerDown returns false.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DeploymentCommandRefreshDeploymentList : VirtualModelDeploymentCommandBase
    {
        public DeploymentCommandRefreshDeploymentList()
        {
            Descriptor = Localizable.Commands.DataModelDeploymentListCommandRefresh;
            ToolbarImage = IconManager.GetImage(Localizable.Images.Refresh16);
        }

        public override bool PopupEnabled
        {
            get
            {
                return !IsServerDown();
            }
        }

        protected override void Perform()
        {
            try
            {
                // A null control makes this a no-op, and RefreshItems receives null as its
                // argument.
                DeploymentControl?.RefreshItems(null);
            }
            catch (System.Exception e)
            {
                InfoBox.ShowError(e);
            }
        }
    }
}
