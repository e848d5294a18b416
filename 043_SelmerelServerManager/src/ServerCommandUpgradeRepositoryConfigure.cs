/*
 * Upgrade-repository command that is enabled only while the server is up and the cluster database
 * is configured.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;


namespace Selmerel.ServerManager
{
	internal class ServerCommandUpgradeRepositoryConfigure : ServerCommandUpgradeRepository
	{
		protected bool IsDbConfigured;

		public ServerCommandUpgradeRepositoryConfigure()
		{
			// Checked once, at construction; a later change in configuration is not seen by this
			// instance.
			IsDbConfigured = IsClusterDbConfigured();
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.UpgradeCluster16, ImageMode.Colored);
			Descriptor = Localizable.Commands.ServerCommandUpgradeRepository;
		}

		public override bool Enabled
		{
			get
			{
				return !IsServerDown() && IsDbConfigured;
			}
		}

	}
}
