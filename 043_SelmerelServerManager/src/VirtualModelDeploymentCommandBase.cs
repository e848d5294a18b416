/*
 * Base for commands in the VirtualModelDeployment category. Each command takes its concrete type
 * name as its Name and reaches the deployment control through the context control, when that
 * control is a DataModelDeploymentControlWPF.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public abstract class VirtualModelDeploymentCommandBase : CommandBase
    {
        public VirtualModelDeploymentCommandBase() 
        {
            Category = "VirtualModelDeployment";
            Name = GetType().Name;
        }
        
        /// <summary>
        /// Null when the context control is not a DataModelDeploymentControlWPF.
        /// </summary>
        protected DataModelDeploymentControlWPF DeploymentControl 
            => ContextControl as DataModelDeploymentControlWPF;
    }
}
