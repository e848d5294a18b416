/*
 * Wizard page that checks an email source connection before the wizard may advance. After the base
 * checks pass, an item with web info needs one of two things. Under OAuth2 an account must be
 * signed in. Under basic authentication it needs a URL and a successful IMAP or POP3 connect. Any
 * exception from these steps, including the sign-in check, is caught in CanMoveNext, shown, and
 * blocks the page. An item without web info passes with no connection check.
 */
using System;
using System.ComponentModel;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Rebex.Net;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "DatabaseConnectionPage", 
		Title = "Email Connection", 
		Tooltip = "Specify your Web Info. " +
		"Enter the cloud connection details and credentials " +
		"Or, you can use an existing web source by selecting it from the Data Source dropdown.")]
	public class WizardPageEmailSourceConnectInfoWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(EmailSourceConnectInfoEditorControlWPF);

		EmailSourceConnectInfoEditorControlWPF webConnectionControl => editorControl as EmailSourceConnectInfoEditorControlWPF;

		public override bool CanMoveNext
		{
			get
			{
				if (!base.CanMoveNext)
				{
					return false;
				}

				try
				{
					if (ItemData is IHasWebInfo itemData)
					{
						// Email2 items receive the editor's OAuth2 settings here, before the
						// authentication mode is read from the same editor.
						if (ItemData is DataflowItemDataSourceEmail2 email2)
						{
							email2.OAuth2AuthenticatorInfo = webConnectionControl.OAuth2AuthenticatorInfo;
						}
						
						if (webConnectionControl.OAuth2AuthenticatorInfo.UseOAuth2Authentication)
						{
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
				catch (Exception ex)
				{
					InfoBoxWPF.ShowError(ex);
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Signals a missing sign-in by throwing rather than returning, so the catch in CanMoveNext
		/// shows the text and blocks.
		/// </summary>
		private void AccountSignedIn()
		{
			if (!webConnectionControl.OAuth2UserSignedIn)
			{
				throw new Exception(Localizable.Strings.NoEmailAccountSignedIn);
			}
		}

		private void ConnectUsingBasicAuthentication(IHasWebInfo itemData)
		{
			// Any protocol other than IMAP is handled as POP3.
			if (((DataflowItemDataSourceEmailBase) ItemData).Protocol == EmailProtocol.Imap)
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
				// Strips '<' and '>' from the formatted message and collapses the double spaces
				// left behind.
				InfoBoxWPF.ShowMessage(string.Format(
						Messages.InvalidValueP0ForElementP1.Text,
						(ItemData as DataflowItemDataSourceEmailBase).EmailConnection.Url,
						Messages.Url.Text)
					.RemoveChars("<>".ToCharArray()).Replace("  "," "));
				return false;
			}

			return true;
		}

		private void ConnectPop3Provider(IHasWebInfo itemData)
		{
			itemData.WebInfo = webConnectionControl.Connection;

			// The connection goes into the MRU list before connecting, so it is recorded even when
			// the connect below throws.
			JaldaLinContext.Client.UserContext.Personalizer.MruManager.AddInstance(
				webConnectionControl.MruTagName,
				XmlConverter.ClassObjectToXml(webConnectionControl.Connection),
				string.Empty);

			// RequireSSL selects implicit TLS from the start of the session; otherwise the session
			// is unencrypted.
			var useSSl = itemData.WebInfo.RequireSSL ? SslMode.Implicit : SslMode.None;
		
			var pop3 = new Pop3();
			pop3.Connect(itemData.WebInfo.Url, itemData.WebInfo.Port, useSSl);

		}

		private void ConnectImapProvider(IHasWebInfo itemData)
		{
			itemData.WebInfo = webConnectionControl.Connection;

			JaldaLinContext.Client.UserContext.Personalizer.MruManager.AddInstance(
				webConnectionControl.MruTagName,
				XmlConverter.ClassObjectToXml(webConnectionControl.Connection),
				string.Empty);

			var useSSl = itemData.WebInfo.RequireSSL ? SslMode.Implicit : SslMode.None;

			var imap = new Imap();
			imap.Connect(itemData.WebInfo.Url, itemData.WebInfo.Port, useSSl);

		}
	}
}
