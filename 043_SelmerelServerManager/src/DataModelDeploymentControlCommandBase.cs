/*
 * Base for commands in the VirtualModelDeployment category; each command is named after its
 * runtime type and reaches its deployment control through ContextControl.
 */
using Selmerel.IDE;

namespace Selmerel.ServerManager;

public abstract class DataModelDeploymentControlCommandBase : CommandBaseWPF
{
    public DataModelDeploymentControlCommandBase()
    {
        Category = "VirtualModelDeployment";
        Name = GetType().Name;
    }

    protected DataModelDeploymentControlWPF DeploymentControl => ContextControl as DataModelDeploymentControlWPF;
}
