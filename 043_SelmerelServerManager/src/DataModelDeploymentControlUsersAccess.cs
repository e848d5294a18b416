/*
 * Opens a modal dialog for editing which users may access the current deployment. The deployment
 * list is reloaded only when the dialog is confirmed. Any exception from building the dialog,
 * showing it or refreshing is shown in an error box.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Localization;

using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DataModelDeploymentControlUsersAccess : DataModelDeploymentControlCommandBase
    {
        public DataModelDeploymentControlUsersAccess()
        {
            Descriptor = Localizable.Commands.VirtualModelDeploymentListCommandAllowUsers;
            ToolbarImage = IconManager.GetImage(Localizable.Images.EditUserInfo);
            IsAsync = true;
        }

        /// <summary>
        /// Requires at least one selected deployment, although the dialog is built from
        /// CurrentDeployment.
        /// </summary>
        public override bool PopupEnabled => DeploymentControl != null && DeploymentControl.SelectedDeploymentCount > 0 && !IsServerDown();
        public override bool Enabled => PopupEnabled;

        protected override async Task PerformAsync()
        {
            try
            {
                var editUsersForm = new FormEditADMUsersWPF(DeploymentControl.CurrentDeployment);
                editUsersForm.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                // ShowDialog returns a nullable bool, so comparing it with true treats both false
                // and null as a cancel and skips the refresh.
                if (editUsersForm.ShowDialog() == true)
                {
                    await DeploymentControl.RefreshItems();
                }
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }
    }
}
