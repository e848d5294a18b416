/*
 * Shared base for the deploy commands: it sets the deploy-to-server icon and decides when a
 * command is enabled. Enabled needs an open project, a server that is not down, a selection that
 * is not a catalog node, and a true result from CanEnable. CanEnable returns false by default, so
 * each subclass must opt in. RefreshServerBrowser reloads the docked server browser only if that
 * window exists and holds the expected control type.
 */
using Selmerel.IDE;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using System.Threading.Tasks;
using Selmerel.TransferFlowUI;
using System;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.ServerManager;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
	internal class ProjectCommandDeployBase : ProjectExplorerCommandBase
	{
		public ProjectCommandDeployBase()
		{
			var image = IconManager.GetImage(Localizable.Images.DeployToServer);
			ToolbarImage = image;
			MenuImage = image;
		}

		protected async Task RefreshServerBrowser()
		{
			if (IdeManager.Instance.GetDockableWindowInnerControl("ServerBrowser") is ServerBrowserControlWPF serverBrowser)
				await serverBrowser.RefreshAsync(false);
		}

		#region Overriden Methods (2)

		public override bool Enabled
		{
			get { return Controller.Project != null && !IsServerDown() && CanEnable() && !IsCatalogNode(); }
		}

		protected virtual bool CanEnable()
		{
			return false;
		}

		#endregion Overriden Methods

		protected virtual bool VerifyDeployment => true;
	}
}
