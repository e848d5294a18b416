/*
 * Chooses the MongoDB connection for a data flow item, either by naming a shared connection from
 * the document or by entering connection details directly. A list of recently used details serves
 * as a shortcut for the second case. RefreshView copies the item's DbInfo and SharingConnection
 * into the controls, and HandleAvailabilityOfOptions then shows either the detail editor and
 * recent list or the enabled shared-connection combo. Radio and combo handlers write choices back
 * to the item unless _ModifiedByRefresh is set, which programmatic changes raise first.
 * Shared-connection names are loaded only when that combo's drop-down opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql
{
    public partial class MongoConnectionEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// A direct cast: an Action that does not implement IContainsReferenceToAction throws
        /// InvalidCastException on first use.
        /// </summary>
        public IContainsReferenceToAction DataSourceMongoDB => (IContainsReferenceToAction)Action;
        /// <summary>
        /// Placeholder item shown in the shared-connection combo while names load.
        /// </summary>
        private const string _LOADING = "Loading shared connections...";
        private readonly int comboxRecentDefaultWidth = 360;

        /// <summary>
        /// Key under which recently used connections are read from the user context.
        /// </summary>
        public string MruTagName = "MongoConnection";

        public MongoConnectionEditorControlWPF()
        {
            InitializeComponent();
            // The recent list is filled once, here; opening its drop-down does not reload it.
            FillRecentComboBox();
            mongoDbConnectionControl1.FileContextProvider = DesignerContext;
            comboBoxRecentlyUsed.SelectionChanged += comboBoxRecentlyUsed_SelectedIndexChanged;
            comboBoxRecentlyUsed.DropDownOpened += ComboBoxRecentlyUsed_DropDown;
            radioButtonSharedConnection.Click += RadioButtonSharedConnection_CheckedChanged;
            radioButtonSpecifyInformation.Click += RadioButtonSpecifyInformation_CheckedChanged;
            comboBoxSharedConnection.DropDownOpened += comboBoxSharedConnection_DropDown;
            comboBoxSharedConnection.SelectionChanged += comboBoxSharedConnections_SelectedIndexChanged;
        }

        private void ComboBoxRecentlyUsed_DropDown(object sender, EventArgs e)
        {
        }

        private void RadioButtonSharedConnection_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // Each radio handler writes SharingConnection from its own button, this one directly
            // and the other inverted, so either click leaves the flag matching the chosen mode.
            DataSourceMongoDB.SharingConnection = radioButtonSharedConnection.IsChecked.GetValueOrDefault();

            // The layout is updated only for the button that became checked.
            if (radioButtonSharedConnection.IsChecked.GetValueOrDefault())
                HandleAvailabilityOfOptions();
        }

        private void RadioButtonSpecifyInformation_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            DataSourceMongoDB.SharingConnection = !radioButtonSpecifyInformation.IsChecked.GetValueOrDefault();

            if (radioButtonSpecifyInformation.IsChecked.GetValueOrDefault())
                HandleAvailabilityOfOptions();
        }

        public DatabaseInfo GetMongoConnectInfo()
        {
            return mongoDbConnectionControl1.DbInfo;
        }

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;

            // Destination items get the editor without its read preference option.
            if(Action is DataflowItemDataDestinationMongoDb)
                mongoDbConnectionControl1.HideReadPreference();

            AssignMongoConnectInfoToControls(DataSourceMongoDB.DbInfo);

            radioButtonSharedConnection.IsChecked = DataSourceMongoDB.SharingConnection;
            radioButtonSpecifyInformation.IsChecked = !DataSourceMongoDB.SharingConnection;

            HandleAvailabilityOfOptions();

            _ModifiedByRefresh = false;
        }

        public void FillRecentComboBox()
        {
            comboBoxRecentlyUsed.Items.Clear();

            var mruList = JaldaLinContext.UserContext.GetListForDisplay(MruTagName);

            foreach (var item in mruList)
            {
                try
                {
                    // Each entry's Description holds a serialized DatabaseInfo. Entries that fail
                    // to convert are skipped silently, so a bad entry just does not appear.
                    var info = (DatabaseInfo)XmlConverter.XmlToClassObject(
                        item.Description, typeof(DatabaseInfo));

                    // Items are anonymous objects, which is why the selection handler reads Value
                    // by reflection.
                    comboBoxRecentlyUsed.Items.Add(new {Value = info, Text = item.Name});
                }
                catch (Exception)
                { }
            }

            comboBoxRecentlyUsed.DisplayMemberPath = "Text";
            comboBoxRecentlyUsed.SelectedValue = "Value";
        }

        private void AssignMongoConnectInfoToControls(DatabaseInfo mongoConnectInfo)
        {
            // A null DbInfo leaves whatever the detail editor already shows.
            if(mongoConnectInfo != null)
                mongoDbConnectionControl1.DbInfo = mongoConnectInfo;
        }

        /// <summary>
        /// Event handlers must return void, hence async void; the await resumes on the UI thread,
        /// so FillCombo can update the combo after loading.
        /// </summary>
        private async void comboBoxSharedConnection_DropDown(object sender, EventArgs e)
        {
            await FillCombo();
        }

        private async Task FillCombo()
        {
            // Without a designer context there is no document to read connections from, and the
            // combo stays as it is.
            if (DesignerContext == null)
                return;

            // Clearing and adding the placeholder are guarded, so these selection changes are not
            // stored as the connection name.
            _ModifiedByRefresh = true;
            comboBoxSharedConnection.Items.Clear();
            comboBoxSharedConnection.Items.Add(_LOADING);
            _ModifiedByRefresh = false;
            // Key enumeration runs on a worker thread, and the placeholder stays visible until it
            // finishes.
            var connectionNames = await Task.Run(() =>
            {
                return GetSharedConnections();
            });

            // The stored name is read after loading and is reselected only if it is still among
            // the document's connections; otherwise nothing is selected.
            var storedName = DataSourceMongoDB.SharedConnectionName;
            _ModifiedByRefresh = true;
            comboBoxSharedConnection.Items.Clear();
            connectionNames.ForEach( (connection) => 
            {
                comboBoxSharedConnection.Items.Add(connection);
            } );
            if (storedName != null && comboBoxSharedConnection.Items.Contains(storedName))
                comboBoxSharedConnection.SelectedItem = storedName;
            _ModifiedByRefresh = false;
        }

        private List<string> GetSharedConnections()
        {
            var list = new List<string>();
            foreach (var ss in DesignerContext.DocumentContext.NoSqlConnections.Keys)
                list.Add(ss);

            return list;
        }

        private void comboBoxSharedConnections_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

			DataSourceMongoDB.SharedConnectionName = comboBoxSharedConnection.SelectedItem?.ToString();
        }

        private void comboBoxRecentlyUsed_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reflection reads the anonymous Value property; a null result or one that is not a
            // DatabaseInfo is ignored.
            var info = comboBoxRecentlyUsed.SelectedItem?.GetType()
                .GetProperty("Value")?.GetValue(comboBoxRecentlyUsed.SelectedItem, null);

            if (info is DatabaseInfo)
                AssignMongoConnectInfoToControls((DatabaseInfo)info);
        }
		
        private void HandleAvailabilityOfOptions()
        {
            // Only an explicit false shows the detail editor; true, or no data item, falls through
            // to shared mode.
            if (DataSourceMongoDB?.SharingConnection == false)
            {
                mongoDbConnectionControl1.Visibility = System.Windows.Visibility.Visible;
                comboBoxSharedConnection.IsEnabled = false;
                comboBoxRecentlyUsed.Visibility = System.Windows.Visibility.Visible;
                lblRecentlyUsed.Visibility = System.Windows.Visibility.Visible;
                return;
            }
			
            mongoDbConnectionControl1.Visibility = System.Windows.Visibility.Collapsed;
            comboBoxRecentlyUsed.Visibility = System.Windows.Visibility.Collapsed;
            lblRecentlyUsed.Visibility = System.Windows.Visibility.Collapsed;
            comboBoxSharedConnection.IsEnabled = true;

            if (!string.IsNullOrEmpty(DataSourceMongoDB?.SharedConnectionName))
            {
                // Names load only on drop-down, so the stored name is added on its own; this lets
                // it show as selected before the list is fetched.
                if (!comboBoxSharedConnection.Items.Contains(DataSourceMongoDB.SharedConnectionName))
                    comboBoxSharedConnection.Items.Add(DataSourceMongoDB.SharedConnectionName);

                comboBoxSharedConnection.SelectedItem = DataSourceMongoDB.SharedConnectionName;
            }
        }
    }
}
