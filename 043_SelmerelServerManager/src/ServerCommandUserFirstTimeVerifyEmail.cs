/*
 * Lets the logged-in administrator replace one fixed email during first-time setup. When cluster
 * mail is configured, a form collects the current email, new email and token; the change is sent
 * to the multi-tenant server for the client's tenant, and only after that returns is the local
 * user context updated and options saved. Without mail settings the user can open the cluster
 * settings document instead.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class ServerCommandUserFirstTimeVerifyEmail : ServerCommandBase
	{
		public ServerCommandUserFirstTimeVerifyEmail()
		{
			Name = "UserFirstTimeVerifyEmail";

			Descriptor = JaldaLinContext.IsCloudDeployment ?
				Localizable.Commands.ServerCommandUserFirstTimeVerifyEmailAsStep2 : Localizable.Commands.ServerCommandUserFirstTimeVerifyEmail;

			var img = IconManager.GetImage(Localizable.Images.RegisterUser);
			ImageSource useImg = img;

			MenuImage = useImg;
			ToolbarImage = useImg;
		}

		public override bool Enabled
		{
			get
			{
				// Requires a logged-in admin whose email matches one fixed value, compared
				// case-insensitively, and a running server; cluster nodes are excluded even then.
				if (JaldaLinContext.IsUserLoggedIn && JaldaLinContext.UserContext.IsAdminUser &&
				    string.Equals(JaldaLinContext.UserContext.Email, "admin@product.example", StringComparison.OrdinalIgnoreCase) && Server?.ServerInfo?.Status == ServerMonitoringStatus.Running)
				{
					return JaldaLinContext.ProductType != ProductType.ClusterNode;
				}
				
				return false;
			}
		}

		public override bool PopupEnabled => Enabled;

		/// <summary>
		/// Async void, so every exception must be caught here; failures go to
		/// HandleServerException.
		/// </summary>
		protected override async void Perform()
		{
			try
			{
				if (Server.ClusterSettings.MailSetup.IsConfigured())
				{
					var form = new FormRestUserTokenVerificationConfigureEmailWPF();
					if (!form.ShowDialog().GetValueOrDefault())
					{
						return;
					}

					var model = form.UserTokenVerificationChangeEmailModel;

					await ChangeEmail(model);
					await PostChangeEmailTask(model);

					InfoBoxWPF.ShowMessage(Localizable.Messages.EmailConfiguredSuccessfully.Text);
					return;
				}

				if (InfoBoxWPF.ShowYesNo(Localizable.Messages.EmailSettingsNotFoundConfigureYesNo.Text) !=
				    System.Windows.MessageBoxResult.Yes)
				{
					return;
				}

				OpenClusterSettings();
			}
			catch (Exception ex)
			{
				HandleServerException(ex);
			}
		}

		private async Task ChangeEmail(UserTokenVerificationChangeEmailModel model)
		{
			await JaldaLinContext.MultiTenantServer?.ChangeEmailAsync(
				GetChangeEmailModel(model), JaldaLinContext.Client.TenantName
			);
		}

		private async Task PostChangeEmailTask(UserTokenVerificationChangeEmailModel model)
		{
			// Runs only after the server call returned, then saves options on a thread pool
			// thread.
			JaldaLinContext.UserContext.Email = model.NewEmail;
			await Task.Run(() => UserOptions.SaveOptions());
		}

		private ChangeEmailModel GetChangeEmailModel(UserTokenVerificationChangeEmailModel model)
		{
			return new ChangeEmailModel()
			{
				Email = model.Email,
				NewEmail = model.NewEmail,
				Token = model.Token
			};
		}
		
		/// <summary>
		/// Async void, so Perform returns before the document opens and exceptions from it do not
		/// reach Perform's catch.
		/// </summary>
		private async void OpenClusterSettings()
		{
			await ServerDocumentWindowHelper.OpenClusterDocument(typeof(DocumentWindowClusterSettingsWpf), Server.ClusterInfo);
		}
	}
}
