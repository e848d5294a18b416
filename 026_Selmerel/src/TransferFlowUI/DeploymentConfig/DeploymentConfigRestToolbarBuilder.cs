/*
 * Fills a toolbar with the REST deployment configuration commands. Each command is built around
 * the control passed to the constructor.
 */
using Selmerel.IDE;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI.DeploymentConfig
{
    public class DeploymentConfigRestToolbarBuilder : ToolBarBuilderBase
    {
        readonly DeploymentConfigRestApiDefinitionControl Control;

        public DeploymentConfigRestToolbarBuilder(DeploymentConfigRestApiDefinitionControl control)
        {
            this.Control = control;
        }
        /// <summary>
        /// Adds two links in this order: first refresh, then add/remove flows.
        /// </summary>
        public void BuildToolbar(SelmerelToolbar toolBar)
        {
            AddLink( toolBar.CommandLinks, new DeploymentConfigRestApiRefresh(Control));
            AddLink( toolBar.CommandLinks, new DeploymentConfigAddFlow(Control));
        }

      
    }
}
