/*
 * Base for a command that opens the data model deployments document for the selected or current
 * cluster, with the same image on the menu and the toolbar.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace  Selmerel.ServerManager
{
	public abstract class ServerCommandVirtualModelDeployment : ServerExplorerCommandClusterCommandBase
	{
		protected ServerCommandVirtualModelDeployment()
		{
			Name = "Virtual Data Model Deployment";
			this.Descriptor = Commands.ServerCommandVirtualModelDeployment;
			System.Windows.Media.ImageSource mc =  IconManager.GetImage(Images.VMDeployment);
			MenuImage =  this.ToolbarImage = mc;
			IsAsync = true;
		}

		protected override async System.Threading.Tasks.Task PerformAsync()
		{
			// The base OpenClusterDocument shows a validation message and returns null when no
			// cluster is found.
			await OpenClusterDocument(typeof(DocumentWindowDataModelDeployments));
		}
	}
}
