/*
 * Loads and saves server connection settings for forms that connect to a server, storing each
 * connection as XML under the "ServerLogon" key. FillRecentCombo turns the recent-connection list
 * into ServerConnection objects in a combo box. LoadDefaultServerConnection sets ServerConnection
 * from the stored default, or to a new one when no default is stored. SetMru writes the current
 * ServerConnection back, both as a recent entry keyed by its URI and as the new default.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.ServerManager.Controls
{
	public class BaseFormServerConnect : BaseForm
	{
		public ServerConnection ServerConnection { get; set; }

		/// <summary>
		/// Set to true only while FillRecentCombo rebuilds the combo items.
		/// </summary>
		protected bool _ModifiedByRefresh = false;

		protected void FillRecentCombo(ComboBox recentConnectionComboBox)
		{
			this._ModifiedByRefresh = true;
			recentConnectionComboBox.Items.Clear();

			var recentConnectionList = JaldaLinContext.Client.UserContext.GetListForDisplay("ServerLogon");
			foreach (MruItem item in recentConnectionList)
			{
				try
				{
					ServerConnection connection = (ServerConnection)(XmlConverter.XmlToClassObject(item.Description, typeof(ServerConnection)));
					recentConnectionComboBox.Items.Add(connection);
				}
				catch
				{
					// An entry whose XML fails to convert is skipped, so one bad entry does not
					// stop the rest from loading.
					continue;
				}
			}

			recentConnectionComboBox.DisplayMember = "URI";
			this._ModifiedByRefresh = false;
		}

		protected void LoadDefaultServerConnection()
		{
			string defaultServerConnection = DefaultManager.GetDefault("ServerLogon");
			if (defaultServerConnection != null)
				this.ServerConnection = (ServerConnection)XmlConverter.XmlToClassObject(defaultServerConnection, typeof(ServerConnection));
			else
				this.ServerConnection = new ServerConnection();
		}

		protected void SetMru()
		{
			JaldaLinContext.Client.UserContext.Personalizer.MruManager.AddInstance("ServerLogon", this.ServerConnection.URI, XmlConverter.ClassObjectToXml(this.ServerConnection), null, null);
			DefaultManager.SetDefault("ServerLogon", XmlConverter.ClassObjectToXml(this.ServerConnection));
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
		}

	}
}
