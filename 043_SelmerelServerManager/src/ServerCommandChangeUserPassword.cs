/*
 * Lets the logged-in user change their password through a dialog. Cloud deployments send the new
 * password through the server; otherwise it goes through the multi-tenant server's on-premises
 * call, with the client's tenant name and the user's email.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class ServerCommandChangeUserPassword : ServerExplorerCommandClusterCommandBase
	{
		public ServerCommandChangeUserPassword()
		{
			ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.ChangePassword_New);
			Descriptor = Localizable.Commands.ServerCommandChangeUserPassword;
		}

		/// <summary>
		/// The popup entry below follows the same rule as the toolbar.
		/// </summary>
		public override bool Enabled => IsEnabled();

		public override bool PopupEnabled => Enabled;

		// Changed to the access as "Password" tab is only for onprem users
		private bool IsEnabled() => JaldaLinContext.IsUserLoggedIn && Server?.ServerInfo?.Status == ServerMonitoringStatus.Running &&  JaldaLinContext.ProductType != ProductType.LorlaviaCloud && JaldaLinContext.Client.UserContext.UserAuthenticationProvider == "Lorlavia";
		/// <summary>
		/// Because the method is async void, callers cannot await it, and errors are handled only
		/// by the catch below.
		/// </summary>
		protected override async void Perform()
		{
			try
			{
				var dialog = new FormChangeUserPasswordWpf { WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen };

				// A false dialog result ends the command before any server call.
				if (dialog.ShowDialog() == false)
				{
					return;
				}

                if (JaldaLinContext.IsCloudDeployment)
                {
					Server.ChangePassword(dialog.ChangePasswordModel);
                }
                else
                {
					await JaldaLinContext.MultiTenantServer?.ChangeOnPremUserPasswordAsync(dialog.ChangePasswordModel, JaldaLinContext.Client.TenantName , JaldaLinContext.UserContext?.Email);
				}
                
				// The success message appears only after the chosen call returns without throwing.
				InfoBoxWPF.ShowMessage(Localizable.Messages.PasswordChangedSuccessfully.Text);
			}
			catch (Exception ex)
			{
				ServerCommandBase.HandleServerException(ex);
			}
		}
	}
}
