/*
 * Deletes the current deployment through the deployment control and shows any exception in an
 * error box owned by the command's Form. The entry is offered when the control reports that the
 * current deployment can be deleted, and it is enabled only when IsServerDown is also false.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    public class VirtualModelDeploymentCommandRemoveDeployment : VirtualModelDeploymentCommandBase
    {
        public VirtualModelDeploymentCommandRemoveDeployment() : base()
        {
            Name = "RemoveSelectedTask";

            Descriptor = Localizable.Commands.DeploymentCommandRemoveDeployment;
            ToolbarImage = MenuImage
                = IconManager.GetImage(Localizable.Images.Delete);
        }

        public override bool PopupEnabled
        {
            get
            {
                return DeploymentControl.CanDeleteCurrentDeployment();
            }
        }

        public override bool Enabled
        {
            get
            {
                // PopupEnabled is evaluated first, so IsServerDown is queried only when deletion
                // is allowed.
                return PopupEnabled && !IsServerDown();
            }
        }

        protected override void Perform()
        {
            try
            {
                // Unlike the other commands, this calls DeploymentControl directly with no
                // null-conditional, so it relies on a control being present.
                DeploymentControl.DeleteCurrentDeployment();
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(Form as System.Windows.Forms.IWin32Window, ex);
            }
        }
    }
}
