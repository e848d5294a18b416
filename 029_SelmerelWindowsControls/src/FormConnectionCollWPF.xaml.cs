/*
 * Lets the user pick a database connection, either by typing connection details into an embedded
 * data source control or by choosing a named shared connection from the current designer document.
 * Most properties pass straight through to that embedded control, so the dialog itself mainly
 * coordinates the two radio buttons, the shared-connection combo and the OK path. The radio
 * handlers update SharingConnection, refill the combo and switch which input is active, while the
 * combo handler records SharedConnectionName. On OK the dialog applies the shared connection or
 * tests the typed details, then records CurrentInstance in the MRU list under MruTag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
    public partial class FormConnectionCollWPF : OKCancelDialogFormWPF
    {
        public FormConnectionCollWPF()
        {
            InitializeComponent();
            Icon = IconManager.GetImage(Localizable.Images.ChangeDatabaseConnection);
            
            // Both Checked and Unchecked are wired to each handler, so every switch between the
            // two radios runs both handlers: one for the button gaining the check and one for the
            // button losing it.
            radioButtonDbInfo.Checked += radioButtonDbInfo_CheckedChanged;
            radioButtonDbInfo.Unchecked += radioButtonDbInfo_CheckedChanged;

            //VSW-1641 - Fix for shared connection not refreshing shared connections list
            radioButtonSharedConn.Checked += radioButtonSharedConn_CheckedChanged;
            radioButtonSharedConn.Unchecked += radioButtonSharedConn_CheckedChanged;
        }
        private IProvidesFileContext _FileContextProvider;
        private bool _ShowSharedConnections;

        /// <summary>
        /// Defaults to true, so OK checks the selection before closing. When false, OK only applies
        /// a selected shared connection and then closes.
        /// </summary>
        public bool TestConnectionBeforeClosing { get; set; } = true;
        /// <summary>
        /// Passed to the embedded control's TestConnection as its database-check flag.
        /// </summary>
        public bool CheckForDatabaseWhenTesting { get; set; }
        public bool ShowTestConnectionButton { get; set; } = true;
        public bool AskForDatabaseName
        {
            get => dataSourceCollectionControlWithOnlyConnectionInfo.AskForDatabaseName;
            set => dataSourceCollectionControlWithOnlyConnectionInfo.AskForDatabaseName = value;
        }

        public List<DataSource> DataSources
        {
            get => dataSourceCollectionControlWithOnlyConnectionInfo.DataSources;
            set => dataSourceCollectionControlWithOnlyConnectionInfo.DataSources = value;
        }
        public List<DataSource> RecentItems
        {
            get => dataSourceCollectionControlWithOnlyConnectionInfo.RecentlyUsed; 
            set => dataSourceCollectionControlWithOnlyConnectionInfo.RecentlyUsed = value; 
        }

        public string MruTag { get; set; }
        public bool ShowSharedConnections
        {
            get => _ShowSharedConnections;
            set
            {
                // This check is mandatory. If it's not here we get stack overflow in radioButtonSharedConn_CheckedChanged
                if (DesignerProperties.GetIsInDesignMode(this))
                {
                    return;
                }
                // Outside design mode, setting this at once reapplies visibility and resets both
                // radio buttons from SharingConnection.
                _ShowSharedConnections = value;
                HandleVisibilityOfSharedConnections();
            }
        }

        /// <summary>
        /// True while the shared-connection radio is chosen. Both radio handlers set it, and it
        /// decides which input HandleAvailabilityOfOptions and HandleVisibilityOfSharedConnections
        /// make active.
        /// </summary>
        public bool SharingConnection { get; set; }

        /// <summary>
        /// Key into the document's DbConnections. The combo selection handler updates it, and
        /// ConnectShared reads it to look up the shared connection.
        /// </summary>
        public string SharedConnectionName { get; set; }

        public IProvidesFileContext FileContextProvider
        {
            get => _FileContextProvider;

            set
            {
                // A null value is ignored, so once a provider is set it can't be cleared and the
                // embedded control keeps its last provider.
                if (value == null)
                    return;

                _FileContextProvider = value;
                dataSourceCollectionControlWithOnlyConnectionInfo.FileContextProvider = _FileContextProvider;
            }
        }

        /// <summary>
        /// Null when the provider is not a DesignerContext. FillCombo then returns early, but
        /// ConnectShared uses this property without a null check.
        /// </summary>
        public DesignerContext DesignerContext => FileContextProvider as DesignerContext;

        /// <summary>
        /// Setting a new instance reapplies which option is enabled, so the combo and the embedded
        /// control stay in line with SharingConnection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataSource CurrentInstance
        {
            get => dataSourceCollectionControlWithOnlyConnectionInfo.CurrentInstance;
            set
            {
                dataSourceCollectionControlWithOnlyConnectionInfo.CurrentInstance = value;
                HandleAvailabilityOfOptions();
            }
        }

        public bool ShowSchema
        {
            get => dataSourceCollectionControlWithOnlyConnectionInfo.ShowSchema;
            set => dataSourceCollectionControlWithOnlyConnectionInfo.ShowSchema = value;
        }

        public bool UseTransaction { get; set; }

        public bool ShowAdditionalAttributes
        {
            get => dataSourceCollectionControlWithOnlyConnectionInfo.ShowAdditionalAttributes;
            set => dataSourceCollectionControlWithOnlyConnectionInfo.ShowAdditionalAttributes = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DataSourceName
        {
            get => dataSourceCollectionControlWithOnlyConnectionInfo.DataSourceName;
            set => dataSourceCollectionControlWithOnlyConnectionInfo.DataSourceName = value;
        }

        /// <summary>
        /// Write-only. LoadRecentItems reads the filter back from the embedded control to choose
        /// which MRU overload to call.
        /// </summary>
        public List<DataProviderType> DataProviderTypeFilter
        {
            set => dataSourceCollectionControlWithOnlyConnectionInfo.DataProviderTypeFilter = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to enable or disable the data source type combo to change the data source type
        /// If set to true, the combo will be disabled, otherwise it will be enabled for changes and can be toggled between
        /// the data source types.
        /// </summary>
        public bool DisableProviderTypeCombo
        {
            get => dataSourceCollectionControlWithOnlyConnectionInfo.DisableProviderTypeCombo;
            set => dataSourceCollectionControlWithOnlyConnectionInfo.DisableProviderTypeCombo = value;
        }

        public DbConnectionTesterWPF ConnectionTester
        {
            get => dataSourceCollectionControlWithOnlyConnectionInfo.ConnectionTester;
            set => dataSourceCollectionControlWithOnlyConnectionInfo.ConnectionTester = value;
        }


        /// <summary>
        /// Recent items are loaded first. Visibility is then applied, which also sets the radio
        /// buttons and so can fire their handlers.
        /// </summary>
        private void FormConnectionColl_Load(object sender, EventArgs e)
        {
            LoadRecentItems();
            HandleVisibilityOfSharedConnections();
            this.Focus();
        }

        public void LoadRecentItems()
        {
            // Without an MruTag nothing is loaded. A null or empty provider filter loads every MRU
            // entry for the tag; otherwise only entries matching the filter are requested.
            if (string.IsNullOrEmpty(MruTag))
                return;

            var dataProviderFilters = dataSourceCollectionControlWithOnlyConnectionInfo.DataProviderTypeFilter;
            if (dataProviderFilters == null || dataProviderFilters.Count == 0)
            {
                RecentItems = DataSourcePersonalizerWPF.RetrieveMru(MruTag);
            }
            else
            {
                RecentItems = DataSourcePersonalizerWPF.RetrieveMru(MruTag, dataProviderFilters);
            }
        }

        public void LoadDataSourcesFromRepository()
        {
            dataSourceCollectionControlWithOnlyConnectionInfo.LoadDataSourcesFromRepository();
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // Each early return below leaves the dialog open and skips the MRU save, so the user
            // can correct the selection and press OK again.
            if (TestConnectionBeforeClosing)
            {
                // If the user opted for shared connections, then we assign that connection's DbInfo to the current instance
                // If the user wants db info, we use the info form the control
                if (ShowSharedConnections && radioButtonSharedConn.IsChecked == true)
                {
                    // The selected item is checked for both null and an empty string form before
                    // ConnectShared looks up the name.
                    if (comboBoxSharedConnections.SelectedItem == null || string.IsNullOrEmpty(comboBoxSharedConnections.SelectedItem.ToString()))
                    {
                        InfoBoxWPF.Show(Localizable.Messages.PleaseSelectASharedConnection.Text);
                        return;
                    }

                    ConnectShared();
                }
                else
                {
                    // Marks the instance as direct connection info before the typed details are
                    // tested.
                    CurrentInstance.DatabaseInfo.UseSharedConnection = false;

                    string result = string.Empty;
                    if (!dataSourceCollectionControlWithOnlyConnectionInfo.TestConnection(out result, CheckForDatabaseWhenTesting))
                    {
                        InfoBoxWPF.ShowMessage(this, string.Format(Localizable.Messages.ErrorConnectingToDataSource_P0.Text,
                            result));
                        return;
                    }
                }
            }
            else if (ShowSharedConnections && radioButtonSharedConn.IsChecked == true && comboBoxSharedConnections.SelectedItem != null)
            {
                ConnectShared();
            }

            // The MRU entry is saved before the base OK handling runs.
            AddtoMRUItemList();
            base.bitmapButtonOK_Click(sender, e);
        }

        private void ConnectShared()
        {
            // Builds a new DatabaseInfo from the shared connection's DbInfo. It carries over the
            // current TableInfo and CreateNewTable, so the chosen table settings survive the
            // switch to shared mode. SharedConnectionName, as set by the combo handler, must match
            // a key of DbConnections.
            var dbInfo = new DatabaseInfo(DesignerContext.DocumentContext.DbConnections[SharedConnectionName].DbInfo)
            {
                FriendlyName = SharedConnectionName,
                // VSW-879 If we don't do this, the shared connection name will not be displayed in ConfigureSource screen.
                SharedConnectionName = SharedConnectionName,
                TableInfo = CurrentInstance.DatabaseInfo.TableInfo,
                CreateNewTable = CurrentInstance.DatabaseInfo.CreateNewTable,
                UseSharedConnection = true
            };
            // The whole DatabaseInfo object is replaced rather than edited in place.
            CurrentInstance.DatabaseInfo = dbInfo;
        }

        private void AddtoMRUItemList()
        {
            // Nothing is recorded without an MruTag, or when CurrentInstance is null.
            if (string.IsNullOrEmpty(MruTag))
                return;

            if (CurrentInstance != null)
            {
                // Stores the instance in the MRU list and also stores its DatabaseInfo as the
                // default for the same tag.
                DataSourcePersonalizerWPF.SaveMru(MruTag, CurrentInstance);

                // VSW-490: This is necessary to load the table in the preview dialog when user selects/modifies
                BaseControls.Common.DefaultManager.SetDefaultDbInfo(MruTag, CurrentInstance.DatabaseInfo);
            }
        }


        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            radioButtonDbInfo.Content = Localizable.Controls.FormConnectionColl_lblSpecifyDatabaseInfo_Text;
            radioButtonSharedConn.Content = Localizable.Controls.FormConnectionColl_lblSharedConnection_Text;
            Title = Localizable.Controls.FormConnectionColl_Text;
        }

        /// <summary>
        /// Shared mode hides the embedded control, enables the combo and restores the saved
        /// SharedConnectionName only if it is still among the combo items. Direct mode shows the
        /// embedded control and disables the combo.
        /// </summary>
        private void HandleAvailabilityOfOptions()
        {
            if (!SharingConnection)
            {
                // Return to no shared connection selected mode
                dataSourceCollectionControlWithOnlyConnectionInfo.Visibility = Visibility.Visible;
                comboBoxSharedConnections.IsEnabled = false;
            }
            else
            {
                dataSourceCollectionControlWithOnlyConnectionInfo.Visibility = Visibility.Collapsed;
                comboBoxSharedConnections.IsEnabled = true;

                if (!string.IsNullOrEmpty(SharedConnectionName) && comboBoxSharedConnections.Items.Contains(SharedConnectionName))
                {
                    comboBoxSharedConnections.SelectedItem = SharedConnectionName;
                }
            }
        }

        private void HandleVisibilityOfSharedConnections()
        {
            // The embedded control's data source list is always hidden here, so only its
            // connection details are shown.
            dataSourceCollectionControlWithOnlyConnectionInfo.DataSourcesVisible = false;
            if (!ShowSharedConnections)
            {
                groupBoxTop.Visibility = Visibility.Collapsed;
                groupBoxTop.Height -= 81;
            }

            // Setting the radios from SharingConnection fires their Checked and Unchecked handlers
            // whenever the value changes. Those handlers refill the combo and reapply
            // availability.
            radioButtonSharedConn.IsChecked = SharingConnection;
            radioButtonDbInfo.IsChecked = !SharingConnection;
        }

        /// <summary>
        /// The selection handler is detached while the items are rebuilt and the selection is reset
        /// to none. Otherwise clearing the list would overwrite SharedConnectionName with null. A
        /// TransferException raised here is shown to the user instead of being passed on.
        /// </summary>
        private void FillCombo()
        {
            try
            {
                // When the file context provider is not a DesignerContext, the combo keeps its
                // current items.
                if (DesignerContext == null)
                {
                    return;
                }

                comboBoxSharedConnections.SelectionChanged -= comboBoxSharedConnections_SelectionChanged;
                comboBoxSharedConnections.Items.Clear();

                foreach (string connName in DesignerContext.DocumentContext.DbConnections.Keys)
                {
                    comboBoxSharedConnections.Items.Add(connName);
                }
                
                comboBoxSharedConnections.SelectedIndex = -1;

                comboBoxSharedConnections.SelectionChanged += comboBoxSharedConnections_SelectionChanged;
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowMessage(this, ex.Message);
            }
        }

        //VSW-1641 - Fix for shared connection not refreshing shared connections list
        private void radioButtonSharedConn_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // Order matters: SharingConnection is updated first, then the combo is refilled with
            // the document's current connection names. Only after that can
            // HandleAvailabilityOfOptions reselect the saved name.
            SharingConnection = (radioButtonSharedConn.IsChecked == true);
            FillCombo();
            HandleAvailabilityOfOptions();
        }

        private void radioButtonDbInfo_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // Resets the embedded control's current instance on every toggle, in either direction,
            // before availability is reapplied.
            dataSourceCollectionControlWithOnlyConnectionInfo.InitializeCurrentInstance();
            SharingConnection = (radioButtonDbInfo.IsChecked == false);
            HandleAvailabilityOfOptions();
        }

        private void comboBoxSharedConnections_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The null-conditional access means an empty selection stores null instead of
            // throwing.
            SharedConnectionName = comboBoxSharedConnections?.SelectedItem?.ToString();
        }
    }
}
