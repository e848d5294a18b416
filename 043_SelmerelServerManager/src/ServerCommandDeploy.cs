/*
 * Deploys the document selected in the IDE. The command is enabled only when that document
 * supports deployment and the server is up, and Perform hands the work to the document's own
 * Deploy method.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class ServerCommandDeploy : ServerIdeCommands
	{
		public ServerCommandDeploy()
		{
			Descriptor = Localizable.Commands.ServerCommandDeploy;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Deployment);
		}

		public override bool Enabled => base.Enabled && IdeManager.Instance.SelectedDocument is ISupportsDeploy && !IsServerDown();

		protected override void Perform()
		{
			((ISupportsDeploy)IdeManager.Instance.SelectedDocument).Deploy();
		}
	}
}
