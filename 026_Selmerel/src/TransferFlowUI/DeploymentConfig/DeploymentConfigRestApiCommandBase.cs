/*
 * Base for commands that act on a REST API definition control.
 */
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI.DeploymentConfig
{
    public abstract class DeploymentConfigRestApiCommandBase : DeploymentConfigCommandBase
    {
        /// <summary>
        /// Each derived command is given this control at construction and uses it to do its work.
        /// </summary>
        protected readonly DeploymentConfigRestApiDefinitionControl RestConfigControl;

        public DeploymentConfigRestApiCommandBase(DeploymentConfigRestApiDefinitionControl control)
        {
            Category= "RestApiDeploymentConfig";
            // The concrete class name becomes the command name, so DeploymentConfigAddFlow is
            // named "DeploymentConfigAddFlow".
            Name = GetType().Name;
            RestConfigControl = control;
        }

    }
}
