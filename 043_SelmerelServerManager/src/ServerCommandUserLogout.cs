/*
 * Logs the current user out of the connected server after a yes/no confirmation and a check that
 * the server can be reached. Perform runs three steps in order. BeforeLogout closes document
 * windows and the open project and clears the server browser. LogoutUser then logs out on the
 * server. AfterLogout resets the shared JaldaLinContext user state, disconnects file data sources,
 * clears tenant state and saves user options. In cloud deployments and with an embedded server,
 * the process exits once the user closes the notice; other setups keep running. Exceptions thrown
 * inside Perform go to HandleServerException.
 */
using Selmerel.DataContracts;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using System;
using System.Net;
using System.Net.Sockets;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Packaging;
using System.Windows;

namespace  Selmerel.ServerManager
{
	public class ServerCommandUserLogout  : ServerExplorerCommandClusterCommandBase
	{
		public ServerCommandUserLogout()
		{
			this.ToolbarImage = IconManager.GetImage(Images.Logout);
			this.Descriptor = Commands.ServerCommandUserLogout;
		}
		public override bool Enabled
		{
			get
			{
				// Available only while a user is logged in and the server is not reported down.
				return JaldaLinContext.IsUserLoggedIn && !IsServerDown();
			}
		}

		public override bool PopupEnabled
		{
			get { return Enabled; }
		}
		/// <summary>
		/// Looked up from the IDE on every read; the cast expects the dockable window registered as
		/// DataSourceBrowser to implement ISupportsDataBrowsing.
		/// </summary>
		private ISupportsDataBrowsing DataSourceBrowserControl
		{
			get
			{
				return (ISupportsDataBrowsing)IdeManager.Instance.GetDockableWindowInnerControl("DataSourceBrowser");
			}
		}
		protected override void Perform()
		{
			// Returns with no prompt when there is no server or it is already known to be down.
			if (this.Server == null || IsServerDown()) return;
			try
			{
				// The reachability probe runs only after the user confirms, so answering No skips
				// this first probe.
				if (InfoBoxWPF.ShowYesNo(Messages.ConfirmLogoutUser.Text) == MessageBoxResult.Yes && IsServerResponding())
				{
					// Windows and the project are closed while the session still exists, before
					// the server call.
					this.BeforeLogout();

					this.Server.LogoutUser();

					// Local state is cleared only after LogoutUser returns; if that call throws,
					// the catch runs and the local session is left as it was.
					this.AfterLogout();
					// Either license flag counts as an embedded server; a null client or license
					// manager makes the chain yield false.
					bool isEmbeddedServer = JaldaLinContext.Client?.LicenseManager?.AllowClientPreview == true ||
						JaldaLinContext.Client?.LicenseManager?.IsEmbeddedServer() == true;

					if (JaldaLinContext.IsCloudDeployment || isEmbeddedServer)
					{
						InfoBoxWPF.ShowMessage(null, Messages.LogoutUserAndLicenseChanged.Text);

						// Exits with code 0 only after the notice box has been closed.
						Environment.Exit(0);
					}
					else
					{
						InfoBoxWPF.ShowMessage(null, Messages.LogoutUserSuccess.Text);
					}
				}
				else
				{
					// Reached when the user declines or the first probe failed; the server is
					// probed again, and only a failed probe becomes an error for
					// HandleServerException.
					if (!IsServerResponding())
					{
						throw new Exception(Messages.UnableToConnectRemoteServer.Text);
					}
				}
			}
			catch (Exception e)
			{
				HandleServerException(e);
			}
		}

		public void BeforeLogout()
		{
			this.CloseIDEWindows();

			this.NotifyServerBrowser();
		}

		public void AfterLogout()
		{
			// Clears the token and resets the shared identity fields to empty values and the
			// NotLoggedIn status.
			JaldaLinContext.UserAccess.AuthToken = "";
			JaldaLinContext.Client.UserContext.LogonStatus = LogonStatus.NotLoggedIn;
			JaldaLinContext.Client.UserContext.Name = string.Empty;
			JaldaLinContext.Client.UserContext.Email = string.Empty;
			JaldaLinContext.Client.UserContext.UserLogin = string.Empty;
			JaldaLinContext.Client.UserContext.UserAuthenticationProvider = string.Empty;
			JaldaLinContext.Client.UserContext.WebAuthentication = null;

			// Removing the static instances of file connections, but no need to remove db connections which are static as well and need no update in favourites tree
			foreach (var connection in JaldaLinContext.Client.ResourceCatalogContext.FileConnectionInfos)
			{
				// Each entry is deconstructed; only its key is used to disconnect that data source
				// in the browser.
				var (key, value) = connection;
				DataSourceBrowserControl.DisconnectDataSource(key);
			}
			
			// Nulled only after the loop above, which still needs its file connection list.
			JaldaLinContext.Client.ResourceCatalogContext = null;

			TenantContext.Clear();

			if (JaldaLinContext.IsCloudDeployment)
			{
				// Cloud deployments also drop the current server, so cluster commands that fall
				// back on Servers.Current lose that fallback.
				JaldaLinContext.Client.Servers.Current = null;
			}

			// A fresh UserInfo replaces the current one, and NeedsSaving is set so that
			// SaveOptions(true) writes the cleared state.
			UserInfo.CurrentUser = new UserInfo(true);
			UserOptions.NeedsSaving = true;
			UserOptions.SaveOptions(true);
		}

		private void NotifyServerBrowser()
		{
			// Any failure while clearing or activating the server browser is swallowed so that
			// logout carries on.
			try
			{
				var serverBrowser = (ServerBrowserControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("ServerBrowser");
				// With no server browser open there is nothing to clear, and no window is
				// activated.
				if (serverBrowser == null) return;
				serverBrowser.ClearBrowserOnLogout();

				IdeManager.Instance.ActivateDockableWindow("ServerBrowser", true);
			}
			catch
			{
				// ignored
			}
		}

		private bool IsServerResponding()
		{
			try
			{
				// Sends a request to the current server's Name used as a URL.
				var httpRequest = (HttpWebRequest)WebRequest.Create(JaldaLinContext.Client.Servers?.Current?.Name);
				var httpResponse = (HttpWebResponse)httpRequest.GetResponse();

				return true;
			}
			catch (Exception e)
			{
				// Only a socket failure wrapped as the inner exception counts as not responding;
				// any other error, such as an HTTP error status, returns true.
				if (e.InnerException is SocketException)
				{
					return false;
				}

				return true;
			}
		}

		private void CloseIDEWindows()
		{
			// Count is null when there is no document window collection; the ?? 0 treats that as
			// no windows.
			int? documentWindowCount = IdeManager.Instance.DockManagerDocumentWindows?.Count;
			if ((documentWindowCount ?? 0) > 0)
			{
				// Walks from the last index down, so closing a window that leaves the collection
				// does not shift the indices still to be visited.
				for (int i = documentWindowCount.Value - 1; i >= 0; i--)
				{
					var window = IdeManager.Instance.DockManagerDocumentWindows?[i];
					// The start page stays open; every other document window is closed.
					if (window?.DocumentType != "DocumentWindowStartPageWPF")
					{
						window?.CloseHolder();
					}
				}
			}

			// Project should be closed before the cache is cleared
			IdeManager.Instance.ProjectController?.CloseProject(true);
		}
	}
}
