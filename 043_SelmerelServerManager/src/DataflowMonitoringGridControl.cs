/*
 * A Windows Forms control that shows a dataflow job's per-task counters in a grid on the left and
 * a trace view on the right, with a draggable splitter between them. RefreshTaskGrid, an override
 * of the base class, takes monitoring info and updates rows in place, matched by task name, so
 * repeated refreshes do not add duplicate rows. Subscribe hands the same monitor to the trace
 * view. The left panel's width is saved through DefaultManager whenever the splitter moves and
 * restored when the control loads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DataflowMonitoringGridControl : FlowMonitoringGridControl
    {
        /// <summary>
        /// Key under which the left panel width is stored; nameof makes the key the text
        /// "TraceSplitterWidth".
        /// </summary>
        private const string TraceSplitterWidth = nameof(TraceSplitterWidth);

        private System.ComponentModel.IContainer components = null;

        private SelmerelDataGridView dataflowTaskGrid;
        private FlowTraceControl flowTraceControl;
        private System.Windows.Forms.Panel panelleft;
        private System.Windows.Forms.Panel panelRight;
        private System.Windows.Forms.Splitter splitter;

        private System.Windows.Forms.DataGridViewTextBoxColumn TaskName;
        private System.Windows.Forms.DataGridViewTextBoxColumn InputCount;
        private System.Windows.Forms.DataGridViewTextBoxColumn ProcessedCount;
        private System.Windows.Forms.DataGridViewTextBoxColumn ErrorCount;
        private System.Windows.Forms.DataGridViewTextBoxColumn TimeTaken;
        private System.Windows.Forms.DataGridViewTextBoxColumn CountPerSecond;
        private System.Windows.Forms.DataGridViewTextBoxColumn InitTime;

        public DataflowMonitoringGridControl()
        {
            InitializeComponent();
            // Restoring the width waits for Load, after InitializeComponent has built the panels.
            Load += DataflowMonitoringGridControl_Load;
        }

        private void DataflowMonitoringGridControl_Load(object sender, EventArgs e)
        {
            SetWidth();
            // Attached only after the stored width has been applied.
            splitter.SplitterMoved += splitContainer_SplitterMoved;
        }

        private void SetWidth()
        {
            // A missing or empty value keeps the designer width of 314; Convert.ToInt32 throws if
            // the stored text is not an integer.
            var traceSplitterWidth = DefaultManager.GetDefault(TraceSplitterWidth);
            if (!string.IsNullOrEmpty(traceSplitterWidth))
            {
                panelleft.SuspendLayout();
                panelRight.SuspendLayout();
                panelleft.Width = Convert.ToInt32(traceSplitterWidth);
                panelleft.ResumeLayout(false);
                panelRight.ResumeLayout(false);
            }
        }

        private void splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // For a left-docked splitter, SplitPosition is the width of the panel it resizes, so
            // the saved text reloads directly into panelleft.Width.
            DefaultManager.SetDefault(TraceSplitterWidth, splitter.SplitPosition.ToString());
        }

        protected override void RefreshTaskGrid(JobMonitoringInfoBase flowInfo)
        {
            // Info of any other type leaves the grid as it is.
            if (!(flowInfo is DataflowMonitoringInfo dataflowInfo))
            {
                return;
            }

            dataflowTaskGrid.Visible = true;

            dataflowTaskGrid.SuspendLayout();

            var actionList = dataflowInfo.Actions;
            if (actionList == null)
            {
                return;
            }

            foreach (var action in actionList)
            {
                if (action.IsHidden)
                {
                    continue;
                }

                // Rows are keyed by task name; an unseen name gets a new blank row, which is
                // filled below.
                var row = GetRow(action.Name);
                if (row == null)
                {
                    var rowIndex = dataflowTaskGrid.Rows.Add();
                    row = dataflowTaskGrid.Rows[rowIndex];
                }

                try
                {
                    var ts = new TimeSpan(action.TimeTakenTicks);

                    row.Cells[TaskName.Name].Value = action.Name;
                    row.Cells[TimeTaken.Name].Value = ts.GetDisplayString();
                    row.Cells[InputCount.Name].Value = action.InputCount;

                    // The old Output cell is compared with the new count to colour the name. For
                    // example, old 1,200 and new 1,350 turn it green, and equal counts turn it
                    // black. On a new row the cell is null, so the new count is used and the name
                    // starts black. Commas are stripped before parsing.
                    var cellValueProcessedCount = 0;

                    if (row.Cells[ProcessedCount.Name].Value != null)
                    {
                        cellValueProcessedCount = int.Parse(row.Cells[ProcessedCount.Name].Value.ToString().
                            Replace(",", string.Empty));
                    }
                    else
                    {
                        cellValueProcessedCount = action.ProcessedCount;
                    }

                    if (cellValueProcessedCount != action.ProcessedCount)
                    {
                        row.Cells[TaskName.Name].Style.ForeColor = Color.Green;
                    }
                    else
                    {
                        row.Cells[TaskName.Name].Style.ForeColor = Color.Black;
                    }

                    // Once the job status reads "Success", the name is black whatever the counts
                    // did.
                    if (EnumProcessor.GetDescription(typeof(JobStatus), dataflowInfo.Status) == "Success")
                    {
                        row.Cells[TaskName.Name].Style.ForeColor = Color.Black;
                    }

                    row.Cells[ProcessedCount.Name].Value = action.ProcessedCount;
                    row.Cells[ErrorCount.Name].Value = action.ErrorCount;
                    // The rate is the processed count over elapsed seconds, truncated: 500 items
                    // in 2.5 s gives 200. Under 0.01 s it shows 0 rather than a huge or infinite
                    // rate.
                    row.Cells[CountPerSecond.Name].Value = ts.TotalSeconds < 0.01 ? 0L : Math.Abs((long)(action.ProcessedCount / ts.TotalSeconds));
                    // Zero ticks leaves the cell blank instead of showing a zero duration.
                    row.Cells[InitTime.Name].Value = action.InitalizeTimeTicks == 0 ? string.Empty : new TimeSpan(action.InitalizeTimeTicks).GetDisplayString();
                }
                catch (Exception)
                {
                    row.Cells[TaskName.Name].Value = action.Name;
                    row.Cells[TimeTaken.Name].Value = "E";
                    row.Cells[InputCount.Name].Value = "E";
                    row.Cells[ProcessedCount.Name].Value = "E";
                    row.Cells[ErrorCount.Name].Value = "E";
                    row.Cells[CountPerSecond.Name].Value = "E";
                    row.Cells[InitTime.Name].Value = "E";
                }
            }

            dataflowTaskGrid.ResumeLayout();
        }

        /// <summary>
        /// Linear scan that returns the first row whose name cell text equals taskName, or null if
        /// none matches.
        /// </summary>
        private DataGridViewRow GetRow(string taskName)
        {
            foreach (DataGridViewRow row in dataflowTaskGrid.Rows)
            {
                if (row.Cells[TaskName.Name] != null
                    && row.Cells[TaskName.Name].Value.ToString() == taskName)
                {
                    return row;
                }
            }

            return null;
        }

        protected override void Subscribe(TransferMonitor monitor)
        {
            // The base subscription runs first, then the trace view is given the same monitor.
            base.Subscribe(monitor);
            flowTraceControl.Monitor = monitor;
        }

        protected override void LocalizeStrings()
        {
            // Replaces the designer's header text with localized strings after the base has
            // localized its own.
            base.LocalizeStrings();

            TaskName.HeaderText = Selmerel.Localization.Localizable.Controls.DataflowMonitoringGridControl_TaskName_HeaderText;
            InputCount.HeaderText = Selmerel.Localization.Localizable.Controls.DataflowMonitoringGridControl_InputCount_HeaderText;
            ProcessedCount.HeaderText = Selmerel.Localization.Localizable.Controls.DataflowMonitoringGridControl_ProcessedCount_HeaderText;
            ErrorCount.HeaderText = Selmerel.Localization.Localizable.Controls.DataflowMonitoringGridControl_ErrorCount_HeaderText;
            TimeTaken.HeaderText = Selmerel.Localization.Localizable.Controls.DataflowMonitoringGridControl_TimeTaken_HeaderText;
            CountPerSecond.HeaderText = Selmerel.Localization.Localizable.Controls.DataflowMonitoringGridControl_CountPerSecond_HeaderText;
            InitTime.HeaderText = Selmerel.Localization.Localizable.Controls.DataflowMonitoringGridControl_InitTime_HeaderText;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the grid fills the left-docked panel, a 3-pixel splitter follows, and
        /// the trace view fills the right panel. Input, Output, Errors and #/Sec use the N0 format,
        /// so numbers show group separators.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle9 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle10 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle11 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle12 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle13 = new DataGridViewCellStyle();
            this.dataflowTaskGrid = new Selmerel.WindowsControls.SelmerelDataGridView();
            this.flowTraceControl = new Selmerel.ServerManager.FlowTraceControl();
            this.panelleft = new System.Windows.Forms.Panel();
            this.panelRight = new System.Windows.Forms.Panel();
            this.splitter = new System.Windows.Forms.Splitter();
            this.TaskName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InputCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ProcessedCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ErrorCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TimeTaken = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CountPerSecond = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InitTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataflowTaskGrid)).BeginInit();
            this.panelleft.SuspendLayout();
            this.panelRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataflowTaskGrid
            // 
            this.dataflowTaskGrid.AllowUserToAddRows = false;
            this.dataflowTaskGrid.AllowUserToDeleteRows = false;
            this.dataflowTaskGrid.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.dataflowTaskGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataflowTaskGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataflowTaskGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataflowTaskGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataflowTaskGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataflowTaskGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TaskName,
            this.InputCount,
            this.ProcessedCount,
            this.ErrorCount,
            this.TimeTaken,
            this.CountPerSecond,
            this.InitTime});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataflowTaskGrid.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataflowTaskGrid.DisplayDeleteCommand = true;
            this.dataflowTaskGrid.DisplayNullValues = false;
            this.dataflowTaskGrid.DisplayRowNumbers = false;
            this.dataflowTaskGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataflowTaskGrid.GridColor = System.Drawing.Color.LightGray;
            this.dataflowTaskGrid.Location = new System.Drawing.Point(0, 0);
            this.dataflowTaskGrid.MRUTag = null;
            this.dataflowTaskGrid.Name = "dataflowTaskGrid";
            this.dataflowTaskGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataflowTaskGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataflowTaskGrid.RowHeadersVisible = false;
            this.dataflowTaskGrid.RowHeadersWidth = 38;
            this.dataflowTaskGrid.ShowCellToolTips = false;
            this.dataflowTaskGrid.ShowRowErrors = false;
            this.dataflowTaskGrid.Size = new System.Drawing.Size(314, 263);
            this.dataflowTaskGrid.TabIndex = 2;
            // 
            // flowTraceControl
            // 
            this.flowTraceControl.AllowSkinning = true;
            this.flowTraceControl.BackColor = System.Drawing.SystemColors.Window;
            this.flowTraceControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowTraceControl.Location = new System.Drawing.Point(0, 0);
            this.flowTraceControl.Monitor = null;
            this.flowTraceControl.Name = "flowTraceControl";
            this.flowTraceControl.Size = new System.Drawing.Size(848, 263);
            this.flowTraceControl.TabIndex = 3;
            // 
            // panelleft
            // 
            this.panelleft.BackColor = System.Drawing.SystemColors.Window;
            this.panelleft.Controls.Add(this.dataflowTaskGrid);
            this.panelleft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelleft.Location = new System.Drawing.Point(0, 0);
            this.panelleft.Name = "panelleft";
            this.panelleft.Size = new System.Drawing.Size(314, 263);
            this.panelleft.TabIndex = 5;
            // 
            // panelRight
            // 
            this.panelRight.BackColor = System.Drawing.SystemColors.Window;
            this.panelRight.Controls.Add(this.flowTraceControl);
            this.panelRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRight.Location = new System.Drawing.Point(317, 0);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new System.Drawing.Size(848, 263);
            this.panelRight.TabIndex = 6;
            // 
            // splitter
            // 
            this.splitter.BackColor = System.Drawing.SystemColors.Window;
            this.splitter.Location = new System.Drawing.Point(314, 0);
            this.splitter.Name = "splitter";
            this.splitter.Size = new System.Drawing.Size(3, 263);
            this.splitter.TabIndex = 7;
            this.splitter.TabStop = false;
            // 
            // TaskName
            // 
            this.TaskName.HeaderText = "Task Name";
            this.TaskName.Name = "TaskName";
            this.TaskName.ReadOnly = true;
            this.TaskName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // InputCount
            // 
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle9.ForeColor = System.Drawing.Color.Blue;
            dataGridViewCellStyle9.Format = "N0";
            this.InputCount.DefaultCellStyle = dataGridViewCellStyle9;
            this.InputCount.HeaderText = "Input ";
            this.InputCount.Name = "InputCount";
            this.InputCount.Width = 70;
            // 
            // ProcessedCount
            // 
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle10.ForeColor = System.Drawing.Color.Green;
            dataGridViewCellStyle10.Format = "N0";
            this.ProcessedCount.DefaultCellStyle = dataGridViewCellStyle10;
            this.ProcessedCount.HeaderText = "Output";
            this.ProcessedCount.Name = "ProcessedCount";
            this.ProcessedCount.ReadOnly = true;
            this.ProcessedCount.Width = 70;
            // 
            // ErrorCount
            // 
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle11.ForeColor = System.Drawing.Color.Red;
            dataGridViewCellStyle11.Format = "N0";
            this.ErrorCount.DefaultCellStyle = dataGridViewCellStyle11;
            this.ErrorCount.HeaderText = "Errors";
            this.ErrorCount.Name = "ErrorCount";
            this.ErrorCount.ReadOnly = true;
            this.ErrorCount.Width = 70;
            // 
            // TimeTaken
            // 
            dataGridViewCellStyle12.ForeColor = System.Drawing.Color.Blue;
            this.TimeTaken.DefaultCellStyle = dataGridViewCellStyle12;
            this.TimeTaken.HeaderText = "Time";
            this.TimeTaken.Name = "TimeTaken";
            this.TimeTaken.ReadOnly = true;
            // 
            // CountPerSecond
            // 
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle13.ForeColor = System.Drawing.Color.Blue;
            dataGridViewCellStyle13.Format = "N0";
            this.CountPerSecond.DefaultCellStyle = dataGridViewCellStyle13;
            this.CountPerSecond.HeaderText = "#/Sec";
            this.CountPerSecond.Name = "CountPerSecond";
            this.CountPerSecond.ReadOnly = true;
            this.CountPerSecond.Width = 70;
            // 
            // InitTime
            // 
            dataGridViewCellStyle5.ForeColor = System.Drawing.Color.Blue;
            this.InitTime.DefaultCellStyle = dataGridViewCellStyle5;
            this.InitTime.HeaderText = "InitTime";
            this.InitTime.Name = "InitTime";
            this.InitTime.ReadOnly = true;
            // 
            // DataflowMonitoringGridControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.panelleft);
            this.helpProvider.SetHelpKeyword(this, "Transfer_Progress.htm");
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "DataflowMonitoringGridControl";
            this.helpProvider.SetShowHelp(this, true);
            this.Size = new System.Drawing.Size(893, 263);
            ((System.ComponentModel.ISupportInitialize)(this.dataflowTaskGrid)).EndInit();
            this.panelleft.ResumeLayout(false);
            this.panelRight.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
