/*
 * Reuses the build-repository-and-configure command for a rebuild. It changes the label and the
 * icon, which uses the reset mode, and runs asynchronously. It also limits availability to a
 * reachable, non-cloud server with a logged-in user.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.ServerManager.Properties;
using Selmerel.DataContracts;
using Selmerel.TransferControls;

namespace Selmerel.ServerManager
{
	internal class ServerCommandRebuildRepositoryAndReconfigure : ServerCommandBuildRepositoryAndConfigure
	{
		public ServerCommandRebuildRepositoryAndReconfigure()
		{
			Descriptor = Localizable.Commands.ServerCommandRebuildAndReconfigureRepository;
			ImageSource image = IconManager.GetImage(Localizable.Images.BuildCluster16, ImageMode.Reset);
			ToolbarImage = image;
			MenuImage = image;
			IsAsync = true;
		}

		/// <summary>
		/// All four conditions must hold, so this can only narrow what the base command allows.
		/// </summary>
		public override bool Enabled
					=> base.Enabled && !IsServerDown() && !JaldaLinContext.IsCloudDeployment && JaldaLinContext.IsUserLoggedIn;

		/// <summary>
		/// Ties the popup entry to the same checks, so the menu and toolbar never disagree.
		/// </summary>
		public override bool PopupEnabled => Enabled;
	}
}
