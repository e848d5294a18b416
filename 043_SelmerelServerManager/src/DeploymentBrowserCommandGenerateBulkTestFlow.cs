/*
 * A deployment browser command that acts only when a project is open and the clicked node is a
 * deployment node. It then starts bulk test flow generation for that deployment on a background
 * task.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;
using System;
using System.Threading.Tasks;

namespace Selmerel.ServerManager
{
    public class DeploymentBrowserCommandGenerateBulkTestFlow : DeploymentBrowserCommandBase
    {
        public DeploymentBrowserCommandGenerateBulkTestFlow(ServerBrowserControlWPF deploymentBrowser)
        : base(deploymentBrowser)
        {
            Descriptor = Localizable.Commands.DeploymentCommandGenerateBulkTestFlow;
            MenuImage  = ToolbarImage = IconManager.GetImage(Localizable.Images.GenerateApiTestFlow24);
        }
        
        protected override void Perform()
        {
            try
            {
                if (!IsProjectOpen())
                    return;

                if (!(_CurrentDeploymentBrowser.ClickedNode is TreeNodeDeployment deploymentTreeNode))
                    return;

                // The task is not awaited, so exceptions thrown by Process do not reach the catch
                // below, which covers only the checks and starting the task.
                Task.Run(() => new RestTestFlowBulkGeneratorFromDeployment(deploymentTreeNode).Process());
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        
    }
}
