/*
 * Shows a grid of monitored regression processes and fills each row from the server until it has
 * been loaded once. AddProcess adds a row holding only the Id and regression type, and Mapping
 * records which row that Id is in. A repeating timer walks the rows and calls RefreshView for each
 * untagged one; PerformRefreshView fetches the RegressionInfo, writes it into the row and stores
 * it in the row's Tag. Tagged rows are skipped on later ticks.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace Selmerel.ServerManager
{
    public class TestCaseMonitorControl : BaseUserControl
    {
        #region Keys

        private const string Key_Id = "Id";

        private const string Key_Name = "Name";

        private const string Key_RegressionType = "RegressionType";

        private const string Key_ServerName = "ServerName";

        private const string Key_DataChanged = "DataChanged";

        private const string Key_SourceDocument = "SourceDocument";

        private const string Key_FlowName = "FlowName";

        #endregion

        #region Fields

        /// <summary>
        /// Maps a process Id to its row index in the grid. Re-adding an Id points it at the newest
        /// row: adding 7 at row 0 and again at row 1 leaves Mapping[7] = 1.
        /// </summary>
        private Dictionary<long, int> Mapping { get; set; } = new Dictionary<long, int>();

        #endregion

        #region Constructor

        public TestCaseMonitorControl()
        {
            InitializeComponent();

            // In the designer the control only lays itself out: no columns are built and no timer
            // starts.
            if (DesignMode)
            {
                return;
            }

            // Columns must exist before any row is added, because rows are read back by the Key_
            // column names.
            BuildGrid();

            // timer for live updates of the monitored processes
            Timer.Interval = 3000;
            Timer.Start();

            // Subscribing after Start is harmless, since the handler list is complete before the
            // constructor returns.
            Timer.Tick += Timer_Tick;
        }

        #endregion
        #region Private Methods

        private void Timer_Tick(object sender, EventArgs e)
        {
            foreach (DataGridViewRow item in selmerelDataGridView1.Rows)
            {
                // A row with no Id ends the whole pass, so the rows after it wait for the next
                // tick.
                if (item.Cells[Key_Id].Value == null)
                {
                    return;
                }
                // A RegressionInfo tag means the row was already filled from the server.
                if (item.Tag is RegressionInfo)
                {
                    continue;
                }

                RefreshView((long)item.Cells[Key_Id].Value);
            }
        }

        // Delegate for refreshing view with live data and Invoking to avoid cross-thread operation
        private delegate void MonitoringDelegate(long regId);

        private void RefreshView(long regId)
        {
            if (InvokeRequired)
            {
                var d = new MonitoringDelegate(PerformRefreshView);
                Invoke(d, new object[] { regId });
                return;
            }
            PerformRefreshView(regId);
        }

        private async void PerformRefreshView(long regId)
        {
            // The regression type is read from the row so that the server query filters by both Id
            // and type.
            var obj = selmerelDataGridView1.Rows[Mapping[regId]];
            var type = (RegressionType)obj.Cells[Key_RegressionType].Value;

            RegressionInfo monitorItem;
            try
            {
                monitorItem =
                    (await ServerAsync.GetRegressionInfoAsync(new RegressionInfoQueryFilter { Id = regId, RegressionType = type })).FirstOrDefault();
            }
            catch (Exception)
            {
                // A failed call leaves the row untagged, so it is retried on the next tick.
                return;
            }

            if (monitorItem == null)
            {
                return;
            }

            // Values are positional and follow the column order set in BuildGrid. For FlowBundle
            // processes the Response Data Changed cell shows N/A.
            obj.SetValues(monitorItem.Id, monitorItem.Name, monitorItem.RegressionType,monitorItem.ServerName,
                monitorItem.RegressionType == RegressionType.FlowBundle ? "N/A" : monitorItem?.DataChanged.ToString(),
                monitorItem?.SourceName,
                monitorItem?.FlowName);
            // Setting the tag is what makes Timer_Tick skip this row from now on.
            obj.Tag = monitorItem;
        }

        /// <summary>
        /// Initializes grid
        /// </summary>
        private void BuildGrid()
        {
            selmerelDataGridView1.Rows.Clear();
            selmerelDataGridView1.Columns.Clear();

            // The order of these Add calls fixes the order that Rows.Add and SetValues must use.
            selmerelDataGridView1.Columns.Add(Key_Id, Key_Id);
            selmerelDataGridView1.Columns.Add(Key_Name, Key_Name);
            selmerelDataGridView1.Columns.Add(Key_RegressionType, "Regression Type");
            selmerelDataGridView1.Columns.Add(Key_ServerName, "Server Name");
            selmerelDataGridView1.Columns.Add(Key_DataChanged, "Response Data Changed");
            selmerelDataGridView1.Columns.Add(Key_SourceDocument, "Source Document");
            selmerelDataGridView1.Columns.Add(Key_FlowName, "Flow Name");
        }

        /// <summary>
        /// Adds a process to the grid so that it is monitored.
        /// </summary>
        /// <param name="processId">Id of the process to monitor</param>
        /// <param name="regressionType">Regression type of the process</param>
        public void AddProcess(long processId, RegressionType regressionType)
        {
            // Invoke runs the add on the thread that owns the grid and blocks the caller until it
            // finishes.
            if (InvokeRequired)
            {
                var d = new AddProcessDelegate(PerformAddProcess);
                Invoke(d, new object[] { processId, regressionType });
                return;
            }
            PerformAddProcess(processId, regressionType);
        }

        // delegate for adding process in TestCaseMonitorControl grid
        private delegate void AddProcessDelegate(long processId, RegressionType regressionType);

        private void PerformAddProcess(long processId, RegressionType regressionType)
        {
            // Only the Id and regression type are known here. The empty cells and the null Tag
            // leave the row for the next timer tick to fill.
            var rowId = selmerelDataGridView1.Rows.Add(processId, "", regressionType, "", "", "", "");
            var row = selmerelDataGridView1.Rows[rowId];
            var transferMonitor = new TransferMonitor(processId);

            // Add mapping
            if (Mapping.ContainsKey(processId))
            {
                // Removing first lets Add succeed for an Id that is already present.
                Mapping.Remove(processId);
            }
            Mapping.Add(processId, rowId);
        }

        private async void selmerelDataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            var obj = (SelmerelDataGridView)sender;
            // Reads the Id from the current row rather than from the row index in e.
            var rowId = obj.CurrentRow.Cells[Key_Id].Value;

            await ServerAsync.GetRegressionInfoAsync(new RegressionInfoQueryFilter { Id = (long)rowId });
        }
        #endregion
        #region Component Designer generated code

        //Required designer variable.
        private IContainer components;

        private SelmerelDataGridView selmerelDataGridView1;

        private System.Windows.Forms.GroupBox groupBox1;

        /// Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            groupBox1 = new System.Windows.Forms.GroupBox();
            selmerelDataGridView1 = new Selmerel.WindowsControls.SelmerelDataGridView();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)selmerelDataGridView1).BeginInit();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(selmerelDataGridView1);
            groupBox1.Dock = DockStyle.Fill;
            groupBox1.Location = new Point(0, 0);
            groupBox1.Margin = new Padding(4, 5, 4, 5);
            groupBox1.Name = "groupBox1";
            groupBox1.Padding = new Padding(4, 5, 4, 5);
            groupBox1.Size = new Size(1390, 755);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            // 
            // selmerelDataGridView1
            // 
            selmerelDataGridView1.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = Color.WhiteSmoke;
            selmerelDataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            selmerelDataGridView1.BackgroundColor = SystemColors.Window;
            selmerelDataGridView1.BorderStyle = BorderStyle.None;
            selmerelDataGridView1.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Control;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            selmerelDataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            selmerelDataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.Window;
            dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle3.ForeColor = Color.FromArgb(48, 48, 48);
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = Color.White;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
            selmerelDataGridView1.DefaultCellStyle = dataGridViewCellStyle3;
            selmerelDataGridView1.DisplayDeleteCommand = true;
            selmerelDataGridView1.DisplayNullValues = false;
            selmerelDataGridView1.DisplayRowNumbers = false;
            selmerelDataGridView1.Dock = DockStyle.Fill;
            selmerelDataGridView1.GridColor = Color.LightGray;
            selmerelDataGridView1.Location = new Point(4, 24);
            selmerelDataGridView1.Margin = new Padding(4, 5, 4, 5);
            selmerelDataGridView1.MRUTag = null;
            selmerelDataGridView1.Name = "selmerelDataGridView1";
            selmerelDataGridView1.ReadOnly = true;
            selmerelDataGridView1.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = SystemColors.Control;
            dataGridViewCellStyle4.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle4.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = Color.White;
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;
            selmerelDataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            selmerelDataGridView1.RowHeadersWidth = 38;
            selmerelDataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            selmerelDataGridView1.ShowCellToolTips = false;
            selmerelDataGridView1.Size = new Size(1382, 726);
            selmerelDataGridView1.TabIndex = 0;
            selmerelDataGridView1.CellDoubleClick += selmerelDataGridView1_CellDoubleClick;
            // 
            // TestCaseMonitorControl
            // 
            AutoScaleDimensions = new SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox1);
            ForeColor = Color.FromArgb(48, 48, 48);
            Margin = new Padding(4, 5, 4, 5);
            Name = "TestCaseMonitorControl";
            Size = new Size(1390, 755);
            groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)selmerelDataGridView1).EndInit();
            ResumeLayout(false);

        }

        #endregion
    }
}
