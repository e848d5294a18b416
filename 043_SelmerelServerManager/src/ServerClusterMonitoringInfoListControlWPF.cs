/*
 * Shows a list of server health records in a grid as three linked tables: servers, their
 * components, and each component's name/value properties. Assigning ServerHealthInfos rebuilds the
 * rows and rebinds the grid. Assigning the document window builds the toolbar. One DataSet is
 * created in the constructor and reused; each refresh clears its rows, refills them from the
 * current array, then applies field formatting.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Infragistics.Windows.DataPresenter;
using System;
using System.Data;
using System.Windows;

namespace Selmerel.ServerManager
{
	public partial class ServerClusterMonitoringInfoListControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Built once with its schema and relations; later refreshes only empty and refill its
        /// rows. Not created in design mode.
        /// </summary>
        private readonly DataSet _Dataset;
        private DocumentWindowServerHealthMonitoringInfoWPF _DocumentWindowServerHealthMonitoringInfo;
        private ServerHealthInfo[] _ServerHealthInfos;

        public ServerClusterMonitoringInfoListControlWPF()
        {
            InitializeComponent();
            if (DesignMode)
                return;

            _Dataset = CreateDataset();
        }

        /// <summary>
        /// Each assignment builds the toolbar again, using the new window.
        /// </summary>
        public DocumentWindowServerHealthMonitoringInfoWPF DocumentWindowServerHealthMonitoringInfo
        {
            set
            {
                _DocumentWindowServerHealthMonitoringInfo = value;
                BuildToolbar();
            }
            get { return _DocumentWindowServerHealthMonitoringInfo; }
        }

        /// <summary>
        /// Each assignment triggers RefreshView. Assigning null keeps whatever the grid already
        /// shows.
        /// </summary>
        public ServerHealthInfo[] ServerHealthInfos
        {
            set
            {
                _ServerHealthInfos = value;
                RefreshView();
            }
            get { return _ServerHealthInfos; }
        }

        private void BuildToolbar()
        {
            var builder = new ServerToolbarBuilder();
            builder.BuildServerHealthToolBar(selmerelToolbar, DocumentWindowServerHealthMonitoringInfo);
        }

        /// <summary>
        /// An empty array clears every table and rebinds, which leaves the grid empty. A null array
        /// returns before anything changes.
        /// </summary>
        public void RefreshView()
        {
            if (ServerHealthInfos == null)
                return;

            CleanDataset();

            foreach (var item in ServerHealthInfos)
                AddRow(item);

            // DataViewManager.DataSet returns the dataset it was built from, so the grid is bound
            // to _Dataset itself.
            var dv = new DataViewManager(_Dataset);

            selmerelDataGridView1.DataSource = dv.DataSet;

            // Runs before the formatting pass, which walks the grid's FieldLayouts.
            selmerelDataGridView1.UpdateLayout();
            FormatDateTimeColumns();
            ColorGridRows();
        }

        /// <summary>
        /// Clears rows only. Columns, keys and relations stay in place for the next fill.
        /// </summary>
        private void CleanDataset()
        {
            foreach (DataTable tbl in _Dataset.Tables)
            {
                tbl.Rows.Clear();
            }
        }

        private DataSet CreateDataset()
        {
            var ds = new DataSet();
            var serverHealthTable = new DataTable("ServerHealth");
            AddServerHealthColumns(serverHealthTable);
            ds.Tables.Add(serverHealthTable);
            var componentHealthTable = new DataTable("ComponentHealth");
            AddComponentHealthColumns(componentHealthTable);
            ds.Tables.Add(componentHealthTable);
            var componentHealthPropertiesTable = new DataTable("ComponentHealthProperties");
            AddComponentHealthProeprtiesColumns(componentHealthPropertiesTable);
            ds.Tables.Add(componentHealthPropertiesTable);
            // Links components to their server by the first column, server name. With
            // createConstraints false, no foreign-key constraint is added.
            ds.Relations.Add(new DataRelation(
                "server-component",
                serverHealthTable.Columns[0],
                componentHealthTable.Columns[0],
                createConstraints: false));
            // Links properties to their component by the (server name, component name) pair. This
            // lets the same component name appear under different servers.
            ds.Relations.Add(new DataRelation(
                "component-prop",
                new[]
                {
                    componentHealthTable.Columns[0],
                    componentHealthTable.Columns[1]
                },
                new[]
                {
                    componentHealthPropertiesTable.Columns[0],
                    componentHealthPropertiesTable.Columns[1]
                },
                createConstraints: false));
            return ds;
        }

        private void AddComponentHealthProeprtiesColumns(DataTable componentHealthProperties)
        {
            componentHealthProperties.Columns.Add("Server Name", typeof(string));
            componentHealthProperties.Columns.Add("Component Name", typeof(string));
            componentHealthProperties.Columns.Add("Name", typeof(string));
            componentHealthProperties.Columns.Add("Value", typeof(string));
            // The two key columns repeat the parent values and are marked MappingType.Hidden.
            componentHealthProperties.Columns[0].ColumnMapping = MappingType.Hidden;
            componentHealthProperties.Columns[1].ColumnMapping = MappingType.Hidden;
        }

        private void AddComponentHealthColumns(DataTable componentHealth)
        {
            componentHealth.Columns.Add("Server Name", typeof(string));
            componentHealth.Columns.Add("Component Name", typeof(string));
            componentHealth.Columns.Add("Current State", typeof(string));
            componentHealth.Columns.Add("Error Info", typeof(ErrorInfo));
            componentHealth.Columns[0].ColumnMapping = MappingType.Hidden;
            // The composite key makes adding a second component with the same name for the same
            // server throw a ConstraintException.
            componentHealth.PrimaryKey = new[] { componentHealth.Columns[0], componentHealth.Columns[1] };
        }

        private void AddServerHealthColumns(DataTable serverHealth)
        {
            serverHealth.Columns.Add("Server Name", typeof(string));
            serverHealth.Columns.Add("Product Name", typeof(string));
            serverHealth.Columns.Add("Version", typeof(string));
            serverHealth.Columns.Add("Operating System", typeof(string));
            serverHealth.Columns.Add("License Type", typeof(string));
            serverHealth.Columns.Add("License Key", typeof(string));
            serverHealth.Columns.Add("Status", typeof(string));
            serverHealth.Columns.Add("Last Start", typeof(DateTime));
            serverHealth.Columns.Add("Last Checkin", typeof(DateTime));
            serverHealth.Columns.Add("Cpu Count", typeof(int));
            serverHealth.Columns.Add("Max Jobs Allowed", typeof(int));
            serverHealth.Columns.Add("Jobs Queued", typeof(int));
            serverHealth.Columns.Add("Jobs Running", typeof(int));
            serverHealth.Columns.Add("Db Connections Open", typeof(int));
            // Keyed on server name, so two records with the same ServerName in one refresh make
            // Rows.Add throw.
            serverHealth.PrimaryKey = new[] { serverHealth.Columns[0] };
        }

        /// <summary>
        /// The values in each array are positional, so their order must match the column order set
        /// in the matching Add...Columns method.
        /// </summary>
        protected virtual void AddRow(ServerHealthInfo item)
        {
            object[] row = 
            {
                item.ServerName,
                item.ProductName,
                item.Version,
                item.OperatingSystem,
                item.LicenseType,
                item.LicenseKey,
                item.Status,
                 item.LastStart.ToLocalTimeWithMinMaxCheck(),
                item.LastCheckIn.ToLocalTimeWithMinMaxCheck(),
                item.CpuCount,
                item.MaxJobsAllowed,
                item.JobsQueued,
                item.JobsRunning,
                item.DbConnectionsOpen
            };
            // The server row is added before its component rows, but no constraints enforce this
            // order.
            _Dataset.Tables["ServerHealth"].Rows.Add(row);

            foreach (var item2 in item.Components)
            { 
                var row2 = new object[]
                {
                    item.ServerName,
                    item2.ComponentName,
                    item2.CurrentState,
                    item2.ErrorInfo
                };
                _Dataset.Tables["ComponentHealth"].Rows.Add(row2);

                foreach (var item3 in item2.Values)
                {
                    var row3 = new object[]
                    {
                        item.ServerName,
                        item2.ComponentName,
                        item3.Name,
                        item3.Value
                    };

                    // The properties table has no primary key, so duplicate names under one
                    // component are all kept.
                    _Dataset.Tables["ComponentHealthProperties"].Rows.Add(row3);
                }
            }
        }

        private void FormatDateTimeColumns()
        {
            if (selmerelDataGridView1?.FieldLayouts?.Count < 1)
                return;


            // Every field of every layout gets a centred label and a fixed width of 150. This
            // covers both child bands and the top band.
            foreach (FieldLayout viewTable in selmerelDataGridView1.FieldLayouts)
                foreach (Field viewCol in viewTable.Fields)
                {
                    viewCol.LabelTextAlignment = TextAlignment.Center;
                    viewCol.Width = new FieldLength(150.0);

                    if (viewCol.DataType == typeof(DateTime))
                    {
                        // Shows month/day/year with a 24-hour clock to the second, for example
                        // 14:05:09 rather than 2:05:09 PM.
                        viewCol.Format = "MM/dd/yyyy HH:mm:ss";
                    }
                }
        }

        private void ColorGridRows()
        {
        }
    }
}
