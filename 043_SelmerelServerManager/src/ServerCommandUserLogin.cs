/*
 * Logs a user in to the server. PerformAsync shows the login dialog and, when it succeeds,
 * connects to a tenant unless an embedded server or client preview is in use, then refreshes the
 * server browser and data source browser and finally initializes the AI chat client. Tenant
 * connection tries automatic selection first and otherwise asks the user to pick from the loaded
 * tenants. The class also keeps a static vector-database flag refreshed in the background on every
 * read, and helpers that save the server database info as vector database info when only the
 * server database is configured.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.Authentication_and_Authorization;
using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.ServerManager.VectorDb;

namespace Selmerel.ServerManager
{
	public class ServerCommandUserLogin : ServerExplorerCommandClusterCommandBase
	{
		private readonly DataSourceCatalogTreeRefreshEventHandler dataSourceCatalogTreeRefreshEvent;
		/// <summary>
		/// Static and separate from the flag of the vector database upgrade command, though loaded
		/// the same way.
		/// </summary>
		private static bool _isVectorDbConfigured;

		public ServerCommandUserLogin()
		{
			ToolbarImage = IconManager.GetImage(Localizable.Images.Login);
			Descriptor = Localizable.Commands.ServerCommandUserLogin;
			dataSourceCatalogTreeRefreshEvent = DataSourceCatalogTreeRefreshEventHandler.GetInstance();
			IsAsync = true;

			LoadIsVectorDbConfiguredAsync();
		}

		protected bool IsVectorDbConfigured
		{
			get
			{
				LoadIsVectorDbConfiguredAsync();

				return _isVectorDbConfigured;
			}
			set => _isVectorDbConfigured = value;
		}
		
		private async Task LoadIsVectorDbConfiguredAsync()
		{
			try
			{
				if (JaldaLinContext.Client?.Servers?.CurrentAsync != null)
				{
					_isVectorDbConfigured = await JaldaLinContext.Client.Servers.CurrentAsync.IsVectorDbConfiguredAsync();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Parsed as A || (B || C): not logged in, not cloud and connected; or not logged in with
		/// client preview allowed; or an embedded server, whatever the login state. For example, a
		/// logged-in user on an embedded server still sees the command.
		/// </summary>
		public override bool Enabled => !JaldaLinContext.IsUserLoggedIn
		                                && !JaldaLinContext.IsCloudDeployment && Server.IsConnected
		                                || (!JaldaLinContext.IsUserLoggedIn
		                                    && (JaldaLinContext.Client?.LicenseManager.AllowClientPreview ?? false)
		                                    || (JaldaLinContext.Client?.LicenseManager.IsEmbeddedServer() ?? false));

		public override bool PopupEnabled => Enabled;
		
		public override bool Visible => Enabled;

		protected override async Task PerformAsync()
		{
			try
			{
				var form = new FormRestUserLoginWPF {
					WindowStartupLocation = WindowStartupLocation.CenterScreen
				};

				var result = form.ShowDialog();

				// ShowDialog returns the same DialogResult, so all steps see one outcome; tenant
				// connection runs before the browsers refresh.
				await ConnectToServerIfRequired(form.DialogResult.GetValueOrDefault());
				NotifyServerBrowser(form.DialogResult.GetValueOrDefault());
				NotifyDataSourceBrowser(form.DialogResult.GetValueOrDefault());

				if (result.GetValueOrDefault())
				{
					// Server login successful, now initialize the LLM client
					await IdeManager.Instance.AiClient.ChatClient.InitializeAsync();
				}
			}
			catch (Exception ex)
			{
				HandleServerException(ex);
			}
		}

		private async Task ConnectToServerIfRequired(bool dialogResult)
		{
			if ( !dialogResult || JaldaLinContext.Client.LicenseManager.IsEmbeddedServer() || JaldaLinContext.Client.LicenseManager.AllowClientPreview)
			{
				return;
			}

			var tenants = await TenantHelper.LoadTenants();

			if (await TenantHelper.TryAutoConnectingWithTenant(tenants))
			{
				TenantHelper.RefreshUserSession(JaldaLinContext.AuthToken, JaldaLinContext.UserContext.ToUser());
			}
			else
			{
				TryGetTenantName(tenants);
			}
		}

        private static void TryGetTenantName(TenantInfoDTO[] tenants)
        {
			// The thrown CPException reaches HandleServerException in PerformAsync, so the
			// browsers are not refreshed.
			if (tenants.Length == 0)
			{
				throw new CPException(Localizable.Messages.YourOrganizationHasNoTenant.Text);
			}

			Window form = new FormTenantInputWPF(tenants);

			form.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			// Cancelling only shows an error; PerformAsync still refreshes the browsers and
			// initializes the chat client.
			if (!form.ShowDialog().GetValueOrDefault())
			{
				InfoBoxWPF.ShowError(Localizable.Messages.ConnectingToAnActiveServerIsRequired.Text);
			}
		}
		
		private void NotifyDataSourceBrowser(bool dialogResult)
		{
			if (!dialogResult)
				return;

			//refresh the data source browser
			if (!(IdeManager.Instance.GetDockableWindowInnerControl("DataSourceBrowser") is ISupportsDataBrowsing dataSourceBrowser))
				return;

			dataSourceBrowser.AddDefaultFileConnection();

			dataSourceCatalogTreeRefreshEvent.RefreshCatalogTree();

			IdeManager.Instance.ActivateDockableWindow("DataSourceBrowser");
		}

		private void NotifyServerBrowser(bool dialogResult)
		{
			try
			{
				if (!dialogResult)
					return;

				// A control of another type makes the cast throw, and the empty catch swallows
				// that along with any refresh failure.
				var innerControlBase =
					(ServerBrowserControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("ServerBrowser");
				if (innerControlBase is null)
					return;

				innerControlBase.RefreshBrowserOnLogin();
				IdeManager.Instance.ActivateDockableWindow("ServerBrowser");
			}
			catch
			{
			}
		}
		
		private async Task CompleteVectorDbSetup()
		{
			try
			{
				// Acts only when the server database is configured and the vector database is not
				// yet, reusing the server database info for the vector database.
				if (ServerDbConfigureHelper.IsDbConfigured &&
				    !await JaldaLinContext.Client.Servers.CurrentAsync.IsVectorDbConfiguredAsync())
				{
					var serverDbInfo = await JaldaLinContext.Client.Servers.CurrentAsync.LoadServerDatabaseInfoAsync();
					await EnsureVectorDbConfigurationComplete(serverDbInfo);
				}
			}
			catch (Exception e)
			{
				InfoBoxWPF.ShowError(e, "Vector DB setup failed as: " + e);
			}
		}
		

		private async Task EnsureVectorDbConfigurationComplete(DatabaseInfo dbInfo)
		{
			try
			{
				// A false result and an exception both end in a warning rather than an error
				// dialog.
				if (!await JaldaLinContext.Client.Servers.CurrentAsync.SaveVectorDatabaseInfoAsync(dbInfo))
					InfoBoxWPF.ShowWarning("Login successful, but vector database configuration could not be saved.");
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowWarning("Login successful, but vector database configuration failed: " + ex.Message);
			}
		}
	}
}
