/*
 * Wizard page that wraps a web connection control for email data sources and supports both basic
 * host and port sign-in and OAuth2 sign-in. CanMoveNext either requires a signed-in OAuth2 user,
 * or validates the URL, stores the connection on the item, records it in the MRU list and opens a
 * test IMAP or POP3 connection according to the item's protocol. Any exception is shown and blocks
 * moving on. Sign-in and sign-out requests from the child control run the OAuth2 flow or clear the
 * stored tokens. Virtual steps let derived pages replace how the OAuth2 connection is started,
 * authorized and assigned back.
 */
using Rebex.Net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using DataflowItemDataSourceEmail = Selmerel.Transfer.Dataflow.DataflowItemDataSourceEmail;
using StringExtensionMethods = Selmerel.Core.StringExtensionMethods;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.BaseControls
{
	/// <summary>
	/// Interaction logic for WebConnectionEditorControlWPF.xaml
	/// </summary>
	public partial class WebConnectionEditorControlWPF
	{
		public WebConnectionEditorControlWPF()
		{
			InitializeComponent();
			// Runs after InitializeComponent, so these values replace whatever the markup set.
			InitializeWebConnectionControl();
			webConnectionControl.SignInRequested += WebConnectionControl_SignInRequested;
			webConnectionControl.SignOutRequested += WebConnectionControl_SignOutRequested;
		}

		/// <summary>
		/// Reading this getter can open network connections and show dialogs.
		/// </summary>
		public virtual bool CanMoveNext
		{
			get
			{
				try
				{
					// Actions that do not implement IHasWebInfo pass without any check.
					if (Action is IHasWebInfo itemData)
					{
						if (webConnectionControl.OAuth2AuthenticatorInfo.UseOAuth2Authentication)
						{
							// Throws when no user is signed in; the catch below turns that into a
							// message and a false result.
							AccountSignedIn();
						}
						else
						{
							if (!ValidateUrl())
							{
								return false;
							}

							ConnectUsingBasicAuthentication(itemData);
						}
					}
				}
				catch (Exception e)
				{
					InfoBoxWPF.ShowError(e);
					return false;
				}

				return true;
			}
		}

		private void WebConnectionControl_SignOutRequested()
		{
			SignOutOAuth2Account();
		}

		private void WebConnectionControl_SignInRequested()
		{
			ConnectOAuth2Provider();
		}

		private void AccountSignedIn()
		{
			if (!webConnectionControl.OAuth2UserSignedIn)
			{
				throw new Exception(Localizable.Strings.NoEmailAccountSignedIn);
			}
		}

		private void ConnectUsingBasicAuthentication(IHasWebInfo itemData)
		{
			// Action must also be a DataflowItemDataSourceEmailBase, otherwise the cast throws and
			// CanMoveNext reports it. Any protocol other than Imap uses POP3.
			if (((DataflowItemDataSourceEmailBase)Action).Protocol == EmailProtocol.Imap)
			{
				ConnectImapProvider(itemData);
			}
			else
			{
				ConnectPop3Provider(itemData);
			}
		}

		private bool ValidateUrl()
		{
			if (string.IsNullOrEmpty(webConnectionControl.Connection.Url))
			{
				// The message fills its template with the item's stored URL and the localized Url
				// label, strips angle brackets, then collapses the double spaces left behind.
				InfoBoxWPF.ShowMessage(
					StringExtensionMethods.RemoveChars(
							string.Format(Localizable.Messages.InvalidValueP0ForElementP1.Text,
										  (Action as DataflowItemDataSourceEmailBase).EmailConnection.Url,
										  Localizable.Messages.Url.Text), "<>".ToCharArray())
						.Replace("  ", " "));
				return false;
			}

			return true;
		}

		private void ConnectPop3Provider(IHasWebInfo itemData)
		{
			// The item and the MRU list are updated before connecting, so they keep the new
			// connection even when the connect attempt throws.
			itemData.WebInfo = webConnectionControl.Connection;
			JaldaLinContext.Client.UserContext.Personalizer.MruManager.AddInstance(webConnectionControl.MruTagName, XmlConverter.ClassObjectToXml(webConnectionControl.Connection), string.Empty);

			// RequireSSL selects implicit TLS, otherwise the connection is unencrypted; Connect
			// serves as the test, and a failure throws.
			var sslMode = itemData.WebInfo.RequireSSL ? SslMode.Implicit : SslMode.None;
			var client = new Pop3();
			client.Connect(itemData.WebInfo.Url, itemData.WebInfo.Port, sslMode);
		}

		private void ConnectImapProvider(IHasWebInfo itemData)
		{
			itemData.WebInfo = webConnectionControl.Connection;
			JaldaLinContext.Client.UserContext.Personalizer.MruManager.AddInstance(webConnectionControl.MruTagName, XmlConverter.ClassObjectToXml(webConnectionControl.Connection), string.Empty);

			var sslMode = itemData.WebInfo.RequireSSL ? SslMode.Implicit : SslMode.None;
			var client = new Imap();
			client.Connect(itemData.WebInfo.Url, itemData.WebInfo.Port, sslMode);
		}

		/// <summary>
		/// async void, so every exception has to be caught here; the buttons are disabled during
		/// the flow and re-enabled on both success and failure.
		/// </summary>
		private async void ConnectOAuth2Provider()
		{
			try
			{
				webConnectionControl.buttonSignOut.IsEnabled = false;
				webConnectionControl.authControl.DisableControl();

				// Order matters: validate the input, reach the server, obtain or refresh tokens,
				// then copy the resulting connection back into the control.
				ValidateAuthInfo();
				InitiateOAuth2ProviderConnection();
				await AuthorizeAndConnectImap0Auth2Client();
				AssignConnection();
			}
			catch (Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}

			webConnectionControl.buttonSignOut.IsEnabled = true;
			// The auth controls stay disabled once a user is signed in.
			webConnectionControl.authControl.IsEnabled = !webConnectionControl.OAuth2UserSignedIn;
		}

		protected virtual void AssignConnection()
		{
			webConnectionControl.Connection = (Action as DataflowItemDataSourceEmailBase).EmailConnection;
		}

		private void ValidateAuthInfo()
		{
			if (!webConnectionControl.OAuth2InfoProvided)
			{
				throw new Exception(Localizable.Strings.AuthInfoNotProvidedForSignIn);
			}

			webConnectionControl.OAuth2InfoValid();
		}

		protected virtual void InitiateOAuth2ProviderConnection()
		{
			if (Action is DataflowItemDataSourceEmailBase item)
			{
				item.OAuth2AuthenticatorInfo = webConnectionControl.OAuth2AuthenticatorInfo;

				var client = new Imap();
				// Wait blocks the UI thread until the connect finishes, and any failure surfaces
				// wrapped in an AggregateException.
				Task.Run(async () => await client.ConnectAsync(item.OAuth2AuthenticatorInfo.Url, SslMode.Implicit,
					null).ConfigureAwait(false)).Wait();
			}
		}

		protected virtual async Task AuthorizeAndConnectImap0Auth2Client()
		{
			if (Action is DataflowItemDataSourceEmailBase item)
			{
				// Without a refresh token the full authorization runs; otherwise the existing
				// token is refreshed.
				if (string.IsNullOrEmpty(item.EmailConnection.Authentication.RefreshToken))
				{
					await EmailConnectionMethods.GetImapOAuth2Authorization(item);
				}
				else
				{
					await item.RefreshToken();
				}

				CreateImapOAuth2Connection();
			}
		}

		private void CreateImapOAuth2Connection()
		{
			if (Action is DataflowItemDataSourceEmailBase item)
			{
				// Same blocking pattern as the connect above.
				Task.Run(async () => await item.CreateImapOAuth2Connection()).Wait();
			}
		}

		private void SignOutOAuth2Account()
		{
			// Only these two item kinds hold tokens here; any other action is left unchanged.
			switch (Action)
			{
				case DataflowItemDataSourceEmailBase dataSourceEmailBase:
					ClearAuthenticationTokens(dataSourceEmailBase.EmailConnection.Authentication);
					break;
				case DataflowItemDataSharedEmailConnection shared:
					ClearAuthenticationTokens(shared.EmailConnectInfo.Authentication);
					break;
			}
		}

		private void ClearAuthenticationTokens(WebAuthentication auth)
		{
			// A null authentication is ignored; both tokens are cleared, so the next sign-in takes
			// the full authorization path.
			if (auth != null)  auth.RefreshToken = auth.AccessToken = null;
		}

		public void RemoveOAuth2ForLegacyFlows(DataflowItemDataSourceEmailBase itemData)
		{
			// Only a plain DataflowItemDataSourceEmail loses the modern-auth tab; other subclasses
			// keep it.
			if (itemData is DataflowItemDataSourceEmail)
			{
				RemoveModernAuthentication();
			}
		}

		private void RemoveModernAuthentication()
		{
			if (webConnectionControl.tabControlAuth.Items.Contains(webConnectionControl.tabPageModernAuth))
			{
				webConnectionControl.tabControlAuth.Items.Remove(webConnectionControl.tabPageModernAuth);
			}
		}

		public void AssignWebInfoToControl(DataflowItemDataSourceEmailBase itemData)
		{
			// Replaces the tag set at construction; LocalizeStrings also writes MruTagName, so the
			// final tag depends on which of the two runs last.
			webConnectionControl.MruTagName = "EmailConnectInfo";
			webConnectionControl.OAuth2AuthenticatorInfo = itemData.OAuth2AuthenticatorInfo;
			webConnectionControl.Connection = itemData.WebInfo;
		}

		private void InitializeWebConnectionControl()
		{
			webConnectionControl.AllowSkinning = true;
			webConnectionControl.ApplyControlFormatting = false;
			webConnectionControl.Connection = null;
			webConnectionControl.DefaultPortNumber = 21;
			webConnectionControl.MruTagName = "WebConnection";
			webConnectionControl.Name = "webConnectionControl";
			webConnectionControl.OAuth2AuthenticatorInfo = null;
			webConnectionControl.TabIndex = 0;
			webConnectionControl.TestConnectionEnabled = true;
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			webConnectionControl.MruTagName = Selmerel.Localization.Localizable.Controls.WizardPageWebConnectInfo_webConnectionControl_MruTagName;
		}
	}
}
