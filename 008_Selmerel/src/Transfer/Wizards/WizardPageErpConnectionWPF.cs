/*
 * Wizard page for an SAP ERP connection. CanMoveNext reads the connection info from the editor,
 * checks its required fields, stores it on the shared ERP item and pings the destination. If the
 * ping succeeds, it saves the connection to the MRU list. A missing ERP item or any failed check
 * returns false.
 */
using System;
using System.ComponentModel;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Sap.Ado.Net;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage", Title = "ERP Connection", Tooltip = "ERP Connection")]
	public class WizardPageErpConnectionWPF:WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(SapBapiConnectionEditorWPF);
		public string MruTagName = "SapConnection";

		public override bool CanMoveNext
		{
			get
			{
				var erpDataflowItemData = ItemData as DataFlowItemErpSharedConnection;
				var sapEditor = (editorControl as SapBapiConnectionEditorWPF);
				// Read from the editor before the item type is checked, so the editor control must
				// already exist.
				var values = sapEditor.GetBapiConnectInfo();

				if (erpDataflowItemData != null && VerifyCredentials(values))
				{
					// Assigned before the ping, so the item keeps the entered values even when the
					// ping fails.
					erpDataflowItemData.DbInfo = values;

					try
					{
						new SapDestination(erpDataflowItemData.DbInfo).Ping();
						SaveSapConnectionMru(erpDataflowItemData.DbInfo);

						return true;
					}
					catch (Exception exception)
					{
						InfoBoxWPF.ShowError(exception);
						return false;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Checks server, user, password, system number and client in that order, and reports only
		/// the first empty one.
		/// </summary>
		private bool VerifyCredentials(DatabaseInfo dbInfo)
		{
			if (string.IsNullOrEmpty(dbInfo.Server))
			{
				InfoBoxWPF.Show(Messages.ServerNameurlIsNotProvided.Text);
				return false;
			}

			if (string.IsNullOrEmpty(dbInfo.User))
			{
				InfoBoxWPF.Show(Messages.UserNameIsNotProvided.Text);
				return false;
			}

			if (string.IsNullOrEmpty(dbInfo.Password))
			{
				InfoBoxWPF.Show(Messages.PasswordNeedsToBeDefined.Text);
				return false;
			}

			if (string.IsNullOrEmpty(
				dbInfo.SystemNumber))
			{
				InfoBoxWPF.Show(Messages.SystemNumberIsNotProvided.Text);
				return false;
			}

			if (string.IsNullOrEmpty(dbInfo.Client))
			{
				InfoBoxWPF.Show(Messages.ClientIdIsNotProvided.Text);
				return false;
			}

			return true;
		}

		public void SaveSapConnectionMru(DatabaseInfo dbInfo)
		{
			var text = string.Format(Strings.ServerP0DestinationP1UserP2ClientP3,
									 dbInfo.Server, dbInfo.DestinationName, dbInfo.User, dbInfo.Client);


			// Saves under MruTagName with the summary text and the connection info serialized as
			// XML.
			JaldaLinContext.UserContext.AddMruInstance(MruTagName, text, XmlConverter.ClassObjectToXml(dbInfo));
		}
	}
}
