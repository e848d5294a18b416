/*
 * Pairs a connection picker with the table grid used to reverse engineer a database into a model.
 * Clicking the connect button opens a connection dialog seeded from the current DbInfo. On
 * confirmation, the chosen connection is assigned back to DbInfo. That setter shows the connection
 * detail, passes the model's existing table sources to the grid, and then hands the grid the
 * connection, which reloads the table list. SelectedTables just reads the grid's ticked tables.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DefaultManager = Selmerel.BaseControls.Common.DefaultManager;

namespace Selmerel.TransferControls
{
    public partial class ReverseEngineeringControlWpf : BaseUserControlWPF
    {
        private DatabaseInfo _dbInfo;
        public ReverseEngineeringControlWpf()
        {
            InitializeComponent();
            // Starts with the no-connection message and the detail box disabled.
            SetConnectionText(string.Empty);
            bitmapButtonDBCOnnect.Click += BitmapButtonDBCOnnectOnClick;
        }

        public TableInfoList SelectedTables => multiSelectGrid.SelectedTables; 
        public bool SelectAllByDefault { get; set; }
        public DataModelDocumentBase Model { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DatabaseInfo DbInfo
        {
            get => _dbInfo;
            set
            {
                // Design mode and null leave the current connection untouched. An unset
                // DatabaseInfo is still stored and passed on, but the grid's own DbInfo setter
                // ignores it.
                if (DesignMode)
                    return;
                if (value == null)
                    return;

                _dbInfo = value;
                if (!value.IsNotSet)
                {
                    SetConnectionText(value.GetDetail());
                }
                // Model must be assigned before DbInfo is set. The model's tables go to the grid
                // first because the grid's DbInfo setter reloads immediately and computes
                // ExistsInModel from them.
                multiSelectGrid.SelectedTables = MakeTableinfoList(Model.ExistingTableSources);
                multiSelectGrid.DbInfo = DbInfo;
            }
        }
        public TableInfoList MakeTableinfoList(IEnumerable<TableInfo> tables)
        {
            var list = new TableInfoList();
            foreach (var table in tables)
            {
                list.Add(table);
            }
            return list;
        }

        private void BitmapButtonDBCOnnectOnClick(object sender, RoutedEventArgs e)
        {
            var filter = Common.GetReverseEngineeringSupportedProviders();
            // The connection counts as shared only when UseSharedConnection is on and a shared
            // name is present. With no DbInfo it is false.
            var isSharedConnection = (DbInfo?.UseSharedConnection ?? false) && !string.IsNullOrEmpty(DbInfo?.SharedConnectionName);
            var formConnection = new FormConnectionCollWPF
            {
                SharedConnectionName = DbInfo?.SharedConnectionName,
                SharingConnection = isSharedConnection,
                DataProviderTypeFilter = filter,
                AskForDatabaseName = true,
                FileContextProvider = Model.GetDesignerContext(),
                ShowSharedConnections = true,
                UseTransaction = true,
                ShowSchema = true
            };

            formConnection.LoadDataSourcesFromRepository();

            // A shared connection is passed to the dialog only through SharedConnectionName above;
            // the seeding of CurrentInstance below applies to all other cases.
            if (!isSharedConnection)
            {
                if (DbInfo != null)
                {
                    if (string.IsNullOrEmpty(DbInfo.DataSource))
                    {
                        // this means the connection is still old and is
                        // not coming from a data source
                        // create DataSource from Connection (legacy match)
                        formConnection.CurrentInstance = new DataSource(DbInfo);
                    }
                    else
                    {
                        try
                        {
                            // otherwise, check if the DbInfo is really from that DataSource
                            formConnection.DataSourceName = DbInfo.DataSource;
                        }
                        catch (CPException)
                        {
                            // it's not, so we reset the DataSource name
                            DbInfo.DataSource = string.Empty;
                            formConnection.CurrentInstance = new DataSource(DbInfo);
                        }
                    }
                }
                else
                {
                    // With no connection yet, the dialog opens on a blank DatabaseInfo.
                    formConnection.CurrentInstance = new DataSource(new DatabaseInfo());
                }
            }

            formConnection.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            formConnection.MruTag = DefaultManager.ConnectionMru;
            bool? result = formConnection.ShowDialog();
            // Cancelling keeps the current connection and the grid contents.
            if (result == false)
                return;

            // Goes through the DbInfo setter, so the grid reloads with the new connection's
            // tables.
            DbInfo = formConnection.CurrentInstance.DatabaseInfo;
            // Repeated here because the setter skips the text when the new connection is unset.
            SetConnectionText(DbInfo.GetDetail());
        }

        private void SetConnectionText(string text)
        {
            var isEmpty = string.IsNullOrEmpty(text);
            // Empty text shows the localized no-connection message and disables the box; any other
            // text enables it.
            richTextBoxDetail.Text = isEmpty ? Selmerel.Localization.Localizable.Controls.NoConnectionSpecified : text;
            richTextBoxDetail.IsEnabled = !isEmpty;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxDBConnection.Header = Strings.DatabaseConnection;
        }
    }
}
