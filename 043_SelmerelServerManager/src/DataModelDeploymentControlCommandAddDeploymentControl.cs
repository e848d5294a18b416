/*
 * Adds a new deployment through the shared deployment control. The command is offered only while a
 * control is attached and the server is up, and the addition runs asynchronously.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;

using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DataModelDeploymentControlCommandAddDeploymentControl : DataModelDeploymentControlCommandBase
    {
        public DataModelDeploymentControlCommandAddDeploymentControl()
        {
            Descriptor = Localizable.Commands.DeploymentCommandAddDeployment;
            MenuImage = IconManager.GetImage(Localizable.Images.VMDeployment2, ImageMode.Color32);
            ToolbarImage = MenuImage;
            // IsAsync is set in each command here that overrides PerformAsync, and left unset in
            // those that override Perform.
            IsAsync = true;
        }
        
        /// <summary>
        /// The null check comes first, so IsServerDown is evaluated only when a control exists.
        /// </summary>
        public override bool PopupEnabled => DeploymentControl != null && !IsServerDown();

        public override bool Enabled => PopupEnabled;

        protected override async Task PerformAsync()
        {
            await DeploymentControl.AddNewDeployment();
        }
    }
}
