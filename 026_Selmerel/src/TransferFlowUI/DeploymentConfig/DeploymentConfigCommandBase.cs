/*
 * Abstract command base for deployment configuration, with no members of its own.
 */
using Selmerel.IDE;

namespace Selmerel.TransferFlowUI.DeploymentConfig
{
    public abstract class DeploymentConfigCommandBase : CommandBase
    {
        protected DeploymentConfigCommandBase()
        { }
    }
}
