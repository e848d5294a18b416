/*
 * Deletes deployments from the control, choosing bulk or single deletion by how many rows are
 * selected. Any failure is reported in an error box.
 */
using System;
using Selmerel.Localization;

using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DataModelDeploymentControlCommandRemoveDeploymentControl : DataModelDeploymentControlCommandBase
    {
        public DataModelDeploymentControlCommandRemoveDeploymentControl()
        {
            Name = "RemoveSelectedTask";
            Descriptor = Localizable.Commands.DeploymentCommandRemoveDeployment;
            MenuImage = IconManager.GetImage(Localizable.Images.Remove);
            ToolbarImage = MenuImage;
        }
        /// <summary>
        /// Offered only when the control reports that the current deployment is deletable; Enabled
        /// also requires a running server.
        /// </summary>
        public override bool PopupEnabled => DeploymentControl.CanDeleteCurrentDeployment();
        public override bool Enabled => PopupEnabled && !IsServerDown();
        protected override void Perform()
        {
            try
            {
                // With more than one row selected, the whole selection is deleted; for example, 3
                // selected calls DeleteSelectedDeployments. With 1 or 0 selected, only the current
                // deployment is deleted.
                if (DeploymentControl.SelectedDeploymentCount > 1)
                {
                    DeploymentControl.DeleteSelectedDeployments();
                }
                else
                {
                    DeploymentControl.DeleteCurrentDeployment();
                }
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }
    }
}
