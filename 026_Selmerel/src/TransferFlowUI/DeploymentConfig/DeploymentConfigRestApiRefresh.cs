/*
 * Command, shown with the Refresh image, that reloads the list in the REST deployment
 * configuration control. It is marked as asynchronous, and its PerformAsync override runs
 * CommandRefreshList on a thread-pool thread, not on the calling thread.
 */
using System;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Threading.Tasks;
using Selmerel.Core;
using System.Windows.Forms;
using Selmerel.IDE;

namespace Selmerel.TransferFlowUI.DeploymentConfig
{
    public class DeploymentConfigRestApiRefresh : DeploymentConfigRestApiCommandBase
    {
        public DeploymentConfigRestApiRefresh(DeploymentConfigRestApiDefinitionControl control) : base(control)
        {
            Descriptor = Localizable.Commands.CommandRefresh;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Refresh16);
            IsAsync = true;
        }
        protected override Task PerformAsync()
        {
            try
            {
                return Task.Run(
                    () =>
                    {
                        RestConfigControl.CommandRefreshList();
                    });
            }
            catch (Exception e)
            {
                // This catch only sees exceptions raised while the task is being started. An
                // exception thrown by CommandRefreshList is carried by the returned task.
                InfoBox.ShowError(e);
                return Task.CompletedTask;
            }
        }

    }
}
