/*
 * Shows cluster server health in a hierarchical grid with three levels: servers, their components,
 * and each component's name/value properties. Assigning ServerHealthInfos clears and refills one
 * DataSet of three related tables, binds it to the grid, then formats date columns and colors rows
 * by status and errors. Assigning DocumentWindowServerHealthMonitoringInfo rebuilds the toolbar.
 * Component rows that carry error info become button cells, and clicking one opens the full error.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Infragistics.Win.UltraWinGrid;
using Selmerel.WindowsControls;
using Infragistics.Shared;

namespace Selmerel.ServerManager
{
    public partial class ServerClusterMonitoringInfoListControl : BaseUserControl
    {
        /// <summary>
        /// Stays null until a caller assigns it, and RefreshView does nothing while it is null.
        /// </summary>
        private ServerHealthInfo[] _ServerHealthInfos = null;
        private DocumentWindowServerHealthMonitoringInfo _DocumentWindowServerHealthMonitoringInfo = null;
        /// <summary>
        /// Built once in the constructor and reused for every refresh; only its rows are replaced,
        /// so the tables, keys and relations persist.
        /// </summary>
        private DataSet _Dataset;

        public ServerClusterMonitoringInfoListControl()
        {
            InitializeComponent();

            if (DesignMode)
                return; // Do not execute code below when the UC is on a designer (helps control maintain on the design surface)

            Timer.Start();
            // RefreshView, CleanDataset and AddRow all depend on this DataSet, so it must exist
            // before ServerHealthInfos is first assigned.
            _Dataset = CreateDataset();

            //Gets ClickCellButton for viewing full error info, not cutted off.
            ((UltraGrid)selmerelDataGridView1).ClickCellButton += selmerelDataGridView1_ClickCellButton;
        }

        private void selmerelDataGridView1_ClickCellButton(object sender, CellEventArgs e)
        {
            // Only cells whose Tag holds an ErrorInfo react; AssignBackgroundColor sets that Tag
            // only on component rows with an error, so clicks on other cells are ignored.
            if (e.Cell.OriginalValue == DBNull.Value || e.Cell.Tag == null || !(e.Cell.Tag is ErrorInfo)) return;

            var content = e.Cell.Tag as ErrorInfo;
            InfoBox.ShowError(this, content);
        }

        private void BuildToolbar()
        {
            var toolbarBuilder = new ServerToolbarBuilder();

            // Rebuilt on each assignment of DocumentWindowServerHealthMonitoringInfo, using
            // whatever value it holds at that moment, including null.
            toolbarBuilder.BuildServerHealthToolBar(selmerelToolbar, DocumentWindowServerHealthMonitoringInfo);
        }

        public DocumentWindowServerHealthMonitoringInfo DocumentWindowServerHealthMonitoringInfo
        {
            get => _DocumentWindowServerHealthMonitoringInfo;
            set
            {
                _DocumentWindowServerHealthMonitoringInfo = value;
                BuildToolbar();
            }
        }

        public ServerHealthInfo[] ServerHealthInfos
        {
            get => _ServerHealthInfos;
            set
            {
                _ServerHealthInfos = value;
                // Every assignment causes a full rebuild, even when the same array is assigned
                // again.
                RefreshView();
            }
        }

        public void RefreshView()
        {
            if (ServerHealthInfos == null)
                return; // Not ready to display yet

            // Rows from the previous refresh are dropped first; otherwise re-adding the same
            // server name would break the ServerHealth primary key.
            CleanDataset();
            foreach (var item in ServerHealthInfos)
            {
                AddRow(item);
            }

            // Binding through a DataViewManager lets the grid follow the DataSet's two relations
            // and show components and properties as child bands under each server.
            var viewManager = new DataViewManager(_Dataset);

            selmerelDataGridView1.DataSource = viewManager;
            selmerelDataGridView1.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            // Both steps need the bands and rows that exist only after binding, so they must run
            // after DataSource is assigned.
            FormatDateTimeColumns();
            ColorGridRows();
        }

        private void CleanDataset()
        {
            foreach (DataTable dt in _Dataset.Tables)
            {
                dt.Rows.Clear(); // Remove all rows from the given table
            }
        }

        private DataSet CreateDataset()
        {
            var result = new DataSet();

            var serverHealthTable = new DataTable("ServerHealth");
            AddServerHealthColumns(serverHealthTable);
            result.Tables.Add(serverHealthTable);

            var componentHealth = new DataTable("ComponentHealth");
            AddComponentHealthColumns(componentHealth);
            result.Tables.Add(componentHealth);

            var componentHealthProperties = new DataTable("ComponentHealthProperties");
            AddComponentHealthProeprtiesColumns(componentHealthProperties);
            result.Tables.Add(componentHealthProperties);

            // Passing false creates no foreign-key constraints, so child rows are never checked
            // against parent rows, and tables can be cleared in any order.
            result.Relations.Add(new DataRelation("server-component",
                serverHealthTable.Columns[0],
                componentHealth.Columns[0], false));

            // Properties are matched on the pair of server and component name, because a component
            // name is unique only within one server.
            result.Relations.Add(new DataRelation("component-prop",
                new DataColumn[] {componentHealth.Columns[0], componentHealth.Columns[1]},
                new DataColumn[] {componentHealthProperties.Columns[0], componentHealthProperties.Columns[1]}, false));

            return result;
        }

        private void AddComponentHealthProeprtiesColumns(DataTable componentHealthProperties)
        {
            componentHealthProperties.Columns.Add("Server Name", typeof(string));
            componentHealthProperties.Columns.Add("Component Name", typeof(string));
            componentHealthProperties.Columns.Add("Name", typeof(string));
            componentHealthProperties.Columns.Add("Value", typeof(string));

            // The two key columns repeat the parent component's values and are hidden so the
            // property band shows only Name and Value.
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
            // The composite key makes Rows.Add throw a ConstraintException when one server reports
            // the same component name twice.
            componentHealth.PrimaryKey = new DataColumn[] { componentHealth.Columns[0], componentHealth.Columns[1] };
        }

        private void AddServerHealthColumns(DataTable serverHealth)
        {
            serverHealth.Columns.Add("Server Name", typeof (string));
            serverHealth.Columns.Add("Product Name", typeof (string));
            serverHealth.Columns.Add("Version", typeof (string));
            serverHealth.Columns.Add("Operating System", typeof (string));
            serverHealth.Columns.Add("License Type", typeof (string));
            serverHealth.Columns.Add("License Key", typeof (string));
            serverHealth.Columns.Add("Status", typeof (string));
            serverHealth.Columns.Add("Last Start", typeof (DateTime));
            serverHealth.Columns.Add("Last Checkin", typeof (DateTime));
            serverHealth.Columns.Add("Cpu Count", typeof (int));
            serverHealth.Columns.Add("Max Jobs Allowed", typeof (int));
            serverHealth.Columns.Add("Jobs Queued", typeof (int));
            serverHealth.Columns.Add("Jobs Running", typeof (int));
            serverHealth.Columns.Add("Db Connections Open", typeof (int));

            // A duplicated server name within a single refresh makes Rows.Add throw here.
            serverHealth.PrimaryKey = new DataColumn[] {serverHealth.Columns[0]};
        }

        /// <summary>
        /// Each array is positional and must match the column order declared for its table; for
        /// example, the fourteenth value must be DbConnectionsOpen.
        /// </summary>
        protected virtual void AddRow(ServerHealthInfo item)
        {
            object[] rowValues;

            // Add the top-level server row
            rowValues = new object[] 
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

            // The server row is added before its components, but since the relations create no
            // constraints this order is not enforced.
            _Dataset.Tables["ServerHealth"].Rows.Add(rowValues);

            // Add the component status rows
            foreach (var componentStatusInfo in item.Components)
            {
                // A null ErrorInfo is stored as DBNull in the row, which is the condition
                // AssignBackgroundColor checks to decide whether a component has an error.
                rowValues = new object[]
                {
                    item.ServerName,
                    componentStatusInfo.ComponentName,
                    componentStatusInfo.CurrentState,
                    componentStatusInfo.ErrorInfo
                };
                _Dataset.Tables["ComponentHealth"].Rows.Add(rowValues);

                // Add the component related properties
                foreach (var nv in componentStatusInfo.Values)
                {
                    rowValues = new object[]
                    {
                        item.ServerName,
                        componentStatusInfo.ComponentName,
                        nv.Name,
                        nv.Value
                    };
                    // Each property row repeats the server and component names so the
                    // component-prop relation can attach it to its component row.
                    _Dataset.Tables["ComponentHealthProperties"].Rows.Add(rowValues);
                }
            }
        }

        private void FormatDateTimeColumns()
        {            
            foreach (var band in selmerelDataGridView1.DisplayLayout.Bands)
            {
                foreach (var col in band.Columns)
                {
                    if (col.DataType == typeof (DateTime))
                    {
                        // Applies to every DateTime column in every band, which here means Last
                        // Start and Last Checkin.
                        col.Format = "MM/dd/yyyy HH:mm:ss";
                    }
                }
            }
        }

        private void ColorGridRows()
        {
            foreach (UltraGridRow r in selmerelDataGridView1.Rows)
            {
                var row = (r.ListObject as DataRowView).Row;

                // Starts as true for any server whose parsed status is not Running, before its
                // components are examined.
                var hide = ((ServerStatus) EnumProcessor.Parse(typeof (ServerStatus), row["Status"].ToString())) !=
                           ServerStatus.Running;
               
                // Component rows are visited one after another; each is colored individually, and
                // a single error among them is enough to flag the server row.
                if (r.HasChild())
                {
                    //Starts checking with the first child.
                    var childRow = r.GetChild(ChildRow.First);
                    // Adds to the flag computed from the server status, so a server row is
                    // flagged when it is not running or any of its components has an error.
                    if (AssignBackgroundColor(childRow)) hide = true;

                    //Moves to the next child that can be found. 
                    while (childRow.HasNextSibling(true))
                    {
                        // The walk continues until HasNextSibling returns false, so every
                        // component row of the server gets colored.
                        childRow = childRow.GetSibling(SiblingRow.Next, true);
                        if (AssignBackgroundColor(childRow)) hide = true;
                    }
                }

                if (hide)
                {
                    // The match is case-insensitive on the status text, so only NotRunning gives
                    // red; a running server with component errors, or any other status, gives
                    // orange. For example, a Running server with one failing component turns
                    // orange.
                    if (row["Status"].ToString().ToUpper() == "NOTRUNNING")
                        r.Appearance.ForeColor = Color.Red;
                    else
                        r.Appearance.ForeColor = Color.Orange;
                }
                else
                {
                    // Green only when the status is Running and no component carries error info.
                    r.Appearance.ForeColor = Color.Green;
                }
            }
        }

        /// <summary>
        /// Assigns the fore color as Red incase an error is found
        /// Else, the row's color is assigned as Green.
        /// </summary>
        private bool AssignBackgroundColor(Infragistics.Win.UltraWinGrid.UltraGridRow row)
        {
            // Sets the row's fore color rather than its background, and returns true when the
            // component has error info.
            var dataRow = (row.ListObject as DataRowView).Row;

            if (dataRow["Error Info"] != DBNull.Value)
            {
                row.Appearance.ForeColor = Color.Red;

                //Displays that the column is clickable using a darker blue.
                row.Cells["Error Info"].Appearance.ForeColor = Color.Blue;

                //Displays that the cell type can be pressed.
                row.Cells["Error Info"].Style = ColumnStyle.Button;
                // Keeps the ErrorInfo on the cell so the click handler can show it without reading
                // the data row again.
                row.Cells["Error Info"].Tag = dataRow["Error Info"];

                return true;
            }

            // Every row without error info is set to green, so rows colored by an earlier refresh
            // also end up with the right color.
            row.Appearance.ForeColor = Color.Green;
            return false;
        }
    }
}
