/*
 * Lets the user choose how a Cassandra dataflow source connects: by naming a shared connection
 * from the designer's document, or by entering connection details, which can be filled from a
 * recently used list. RefreshView copies the source's DbInfo and SharingConnection flag into the
 * controls while _ModifiedByRefresh is set, so the handlers it triggers return early instead of
 * writing back. User clicks and selections write straight into DataSourceCassandra.
 * HandleAvailabilityOfOptions then shows either the details editor with the recent list, or the
 * shared-connection combo. The shared names are reloaded off the UI thread each time that combo's
 * dropdown opens.
 */
using Cassandra;
using QuaneniaSoftware.Windows.Extensions;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.NoSql;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql
{
	/// <summary>
	/// This control is to setup connection with a cassandra source
	/// </summary>
	public partial class CassandraConnectionEditorControlWPF : BaseDataFlowItemEditorControlWPF
	{
		private IHasDbInfo _itemData;
		/// <summary>
		/// Placeholder item shown in the shared-connection combo while the names load in the
		/// background; it is removed once they arrive.
		/// </summary>
		private const string _LOADING = "Loading shared connections...";
		/// <summary>
		/// Tag under which recent Cassandra connections are read from the user context by
		/// FillRecentComboBox.
		/// </summary>
		public string MruTagName = "CassandraConnection";

		public CassandraConnectionEditorControlWPF()
		{
			InitializeComponent();
			FillRecentComboBox();
			cassandraConnectionControl1.FileContextProvider = DesignerContext;
			this.comboBoxRecentlyUsed.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxRecentlyUsed_SelectedIndexChanged);
			this.radioButtonSharedConnection.Click += new System.Windows.RoutedEventHandler(this.radioButtonSharedConnection_CheckedChanged);
			this.radioButtonSpecifyInformation.Click += new System.Windows.RoutedEventHandler(this.radioButtonSpecifyInformation_CheckedChanged);

			comboBoxSharedConnection.DropDownOpened += comboBoxSharedConnection_DropDown;
			comboBoxSharedConnection.SelectionChanged += comboBoxSharedConnections_SelectedIndexChanged;

			comboBoxRecentlyUsed.DropDownOpened += comboBoxRecentlyUsed_DropDown;
		}

		public DataflowItemDataSourceCassandra DataSourceCassandra
		{
			// Plain cast of the base Action, so it yields null when Action is null and throws if
			// Action is a different item type.
			get { return (DataflowItemDataSourceCassandra)Action; }
		}

		protected override void RefreshView()
		{
			// HandleAvailabilityOfOptions may set the shared combo's selection, which raises
			// SelectionChanged; while this flag is set the handlers return early instead of
			// writing back to the source.
			_ModifiedByRefresh = true;

			// A null DbInfo leaves the editor showing whatever it already held.
			AssignConnectInfoToControls(DataSourceCassandra.DbInfo);

			radioButtonSharedConnection.IsChecked = DataSourceCassandra.SharingConnection;
			radioButtonSpecifyInformation.IsChecked = !DataSourceCassandra.SharingConnection;

			HandleAvailabilityOfOptions();

			_ModifiedByRefresh = false;
		}

		public DatabaseInfo GetConnectInfo()
		{
			return cassandraConnectionControl1.DbInfo;
		}

		public bool AreCredentialsValid(DatabaseInfo dbInfo, bool checkDatabase)
		{
			return cassandraConnectionControl1.AreCredentialsValid(dbInfo, checkDatabase);
		}

		/// <summary>
		/// Rebuilds the recent list from the user's entries whose Description holds a DatabaseInfo
		/// as XML; each item is an anonymous object pairing that DatabaseInfo (Value) with the
		/// entry's Name (Text).
		/// </summary>
		public void FillRecentComboBox()
		{
			this.comboBoxRecentlyUsed.Items.Clear();
			var listForDisplay = JaldaLinContext.UserContext.GetListForDisplay(MruTagName);

			foreach (var item in listForDisplay)
			{
				// An entry whose XML does not convert is left out of the list without any message.
				try
				{
					var dbInfo = (DatabaseInfo)XmlConverter.XmlToClassObject(item.Description, typeof(DatabaseInfo));
					this.comboBoxRecentlyUsed.Items.Add(new { Value = dbInfo, Text = item.Name });
				}
				catch (Exception)
				{
				}
			}

			this.comboBoxRecentlyUsed.DisplayMemberPath = "Text";
			this.comboBoxRecentlyUsed.SelectedValue = "Value";
		}

		private void AssignConnectInfoToControls(DatabaseInfo cassandraConnectInfo)
		{
			if (cassandraConnectInfo != null)
			{
				cassandraConnectionControl1.DbInfo = cassandraConnectInfo;
			}
		}

		/// <summary>
		/// The radio buttons are wired to Click, so this runs only on user clicks; it stores the
		/// choice and updates the layout only when this button ended up checked.
		/// </summary>
		private void radioButtonSharedConnection_CheckedChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			DataSourceCassandra.SharingConnection = radioButtonSharedConnection.IsChecked.GetValueOrDefault();
			if (radioButtonSharedConnection.IsChecked.GetValueOrDefault())
				HandleAvailabilityOfOptions();
		}

		private void radioButtonSpecifyInformation_CheckedChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			// Sharing is the inverse of this button, which keeps both radio handlers writing the
			// same flag consistently.
			DataSourceCassandra.SharingConnection = !radioButtonSpecifyInformation.IsChecked.GetValueOrDefault();
			if (radioButtonSpecifyInformation.IsChecked.GetValueOrDefault())
				HandleAvailabilityOfOptions();
		}

		private void comboBoxSharedConnections_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			// A null selection, such as when the list is cleared, keeps the stored name instead of
			// erasing it.
			if (comboBoxSharedConnection.SelectedItem != null)
				DataSourceCassandra.SharedConnectionName = comboBoxSharedConnection.SelectedItem.ToString();
		}

		/// <summary>
		/// Reloads the names every time the dropdown opens, so connections added to the document
		/// since the last opening appear.
		/// </summary>
		private async void comboBoxSharedConnection_DropDown(object sender, EventArgs e)
		{
			await FillCombo();
		}

		/// <summary>
		/// Shows the placeholder, reads the names on a thread-pool thread, then resumes on the UI
		/// thread after the await and replaces the placeholder with the names; any failure is shown
		/// in a message box, and without a DesignerContext the combo is left as it was.
		/// </summary>
		private async Task FillCombo()
		{
			try
			{
				if (DesignerContext == null)
					return;

				comboBoxSharedConnection.Items.Clear();
				comboBoxSharedConnection.Items.Add(_LOADING);

				var connections = await Task.Run(() =>
				{
					var loadedClassObject = GetSharedConnections();
					return loadedClassObject;
				});

				comboBoxSharedConnection.Items.Clear();
				connections.ForEach(connection =>
				{
					comboBoxSharedConnection.Items.Add(connection);
				});
			}
			catch (Exception exp)
			{
				InfoBoxWPF.ShowMessage(exp.Message);
			}
		}

		/// <summary>
		/// Copies the keys of the document's NoSqlConnections into a new list, giving the caller a
		/// snapshot of the connection names.
		/// </summary>
		private List<string> GetSharedConnections()
		{
			var list = new List<string>();

			foreach (var connection in DesignerContext.DocumentContext.NoSqlConnections.Keys)
				list.Add(connection);

			return list;
		}

		private void comboBoxRecentlyUsed_DropDown(object sender, EventArgs e)
		{
		}

		private void comboBoxRecentlyUsed_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Items are anonymous objects, so Value is read by reflection; a null selection makes
			// the whole chain null and nothing is assigned.
			object targetObject = this.comboBoxRecentlyUsed.SelectedItem?.GetType()?.GetProperty("Value")?.GetValue(this.comboBoxRecentlyUsed.SelectedItem, null);

			if (targetObject is DatabaseInfo)
				AssignConnectInfoToControls((DatabaseInfo)targetObject);
		}

		/// <summary>
		/// A null source makes this comparison false, so it falls through to the shared-connection
		/// layout.
		/// </summary>
		private void HandleAvailabilityOfOptions()
		{
			if (DataSourceCassandra?.SharingConnection == false)
			{
				cassandraConnectionControl1.Visibility = System.Windows.Visibility.Visible;
				comboBoxSharedConnection.IsEnabled = false;
				comboBoxRecentlyUsed.Visibility = System.Windows.Visibility.Visible;
				lblRecentlyUsed.Visibility = System.Windows.Visibility.Visible;
				return;
			}

			cassandraConnectionControl1.Visibility = System.Windows.Visibility.Collapsed;
			comboBoxRecentlyUsed.Visibility = System.Windows.Visibility.Collapsed;
			lblRecentlyUsed.Visibility = System.Windows.Visibility.Collapsed;
			comboBoxSharedConnection.IsEnabled = true;

			// The stored name is added if missing, so it can be selected before the dropdown has
			// loaded the real list, for example right after RefreshView.
			if (!string.IsNullOrEmpty(DataSourceCassandra?.SharedConnectionName))
			{
				if (!comboBoxSharedConnection.Items.Contains(DataSourceCassandra.SharedConnectionName))
					comboBoxSharedConnection.Items.Add(DataSourceCassandra.SharedConnectionName);

				comboBoxSharedConnection.SelectedItem = DataSourceCassandra.SharedConnectionName;
			}
		}

		protected override void LocalizeStrings()
		{
			radioButtonSharedConnection.Content = Localizable.Controls.UseSharedConnection;
			radioButtonSpecifyInformation.Content = Localizable.Controls.SpecifyInformation;
			lblRecentlyUsed.Content = Localizable.Controls.RecentlyUsed;
		}
	}
}
