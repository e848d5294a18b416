/*
 * Toolbar and menu command, shown with the Add image, that asks the REST deployment configuration
 * control to run its add/remove flows operation. The command does no work of its own: the control
 * does everything.
 */
using System;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.DeploymentConfig
{
    public class DeploymentConfigAddFlow : DeploymentConfigRestApiCommandBase
    {
        public DeploymentConfigAddFlow(DeploymentConfigRestApiDefinitionControl restConfigControl) : base(restConfigControl)
        {
            MenuImage = ToolbarImage =  IconManager.GetImage(Localizable.Images.Add);
            Descriptor = Localizable.Commands.ApiDeploymentConfigCommandAddRemoveFlows;
        }

        protected override void Perform()
        {
            try { 
                RestConfigControl.CommandRunAddRemoveFlows();
               
            }
            catch (Exception e) { 
                // An exception from the control is shown to the user in an error box and is not
                // passed on to the caller.
                InfoBox.ShowError(e);
            }
        }
    }
}
