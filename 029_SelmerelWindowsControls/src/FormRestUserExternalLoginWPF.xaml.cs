/*
 * Shows an external login page as a modal dialog in an embedded web browser; instances come only
 * from ExecuteAuthorization. Each finished page load is checked. A URL containing AccessDenied
 * shows an error and closes the window, and a URL containing GoogleLoginCallback passes the
 * browser to SaveAuthCookies, with any exception shown in an error box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for FormRestUserExternalLogin.xaml
    /// </summary>
    public partial class FormRestUserExternalLoginWPF : BaseWindowWpf
	{	
		#region Init

		private FormRestUserExternalLoginWPF()
		{
            InitializeComponent();
			// The handler never reads its event arguments, so null is passed in place of the
			// navigation arguments.
			webBrowser1.LoadCompleted += (s, args) => webBrowser1_DocumentCompleted(s, null);
		}

		#endregion

		#region Private Properties

		private ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;

		#endregion

		#region Event Handlers

		private void webBrowser1_DocumentCompleted(object sender, ManipulationCompletedEventArgs e)
		{
			if (webBrowser1.Source.AbsoluteUri.Contains("AccessDenied"))
			{
				InfoBoxWPF.ShowError(Localizable.Messages.YouAreNotAllowedToAccessThisPagePleaseContactTheAdmin.Text);
				this.Close();
				return;
			}

			if (!webBrowser1.Source.AbsoluteUri.Contains("GoogleLoginCallback")) return;

			try
			{
				SaveAuthCookies(sender as WebBrowser);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		private void SaveAuthCookies(WebBrowser instance)
		{
		}

		#endregion

		#region Private Methods

		public static void ExecuteAuthorization(string url)
		{
			var authForm = new FormRestUserExternalLoginWPF();
			authForm.webBrowser1.Navigate(url);
			// ShowDialog blocks until the window closes, so the navigation started above runs
			// inside the modal dialog.
			authForm.ShowDialog();
		}

		#endregion

	}
}
