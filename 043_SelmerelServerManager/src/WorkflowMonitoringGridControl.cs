/*
 * Shows workflow tasks in a grid that is updated in place from each monitoring snapshot.
 * RefreshTaskGrid matches each started task to an existing row by name and adds a row only for a
 * name it has not seen. It then writes the status, start time, progress, errors and sub-process id
 * into that row. Rows are never removed. A row's colour is copied from a column's style according
 * to status. Clicking a sub-process link raises SubProcessLinkClicked carrying the id that
 * RefreshTaskGrid stored in that cell.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
	public class WorkflowMonitoringGridControl : FlowMonitoringGridControl
	{
		private System.ComponentModel.IContainer components;
		private Selmerel.WindowsControls.SelmerelDataGridView workflowTaskGrid;
		private System.Windows.Forms.DataGridViewTextBoxColumn TaskName;
		private System.Windows.Forms.DataGridViewTextBoxColumn Status;
		private System.Windows.Forms.DataGridViewTextBoxColumn Started;
		private System.Windows.Forms.DataGridViewTextBoxColumn Progress;
		private System.Windows.Forms.DataGridViewTextBoxColumn ErrorProgress;
		private System.Windows.Forms.DataGridViewTextBoxColumn PercentComplete;
		private System.Windows.Forms.DataGridViewTextBoxColumn ErrorInfo;
		private System.Windows.Forms.DataGridViewLinkColumn SubProcess;

		public WorkflowMonitoringGridControl()
		{
			InitializeComponent();
			// This is wired after InitializeComponent because the grid does not exist before it.
			this.workflowTaskGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.workflowTaskGrid_CellContentClick);
		}

		public event EventHandler<MonitorEventArgs> SubProcessLinkClicked;

		private void workflowTaskGrid_CellContentClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			// Clicks on the column header report RowIndex -1 and are ignored.
			if (e.RowIndex < 0)
				return;

			// Only clicks in the link column raise the event; other cells are ignored.
			if (workflowTaskGrid.Columns.IndexOf(SubProcess) != e.ColumnIndex)
				return;

			var cell = this.workflowTaskGrid[e.ColumnIndex, e.RowIndex];
			// The cell holds the task Id written by RefreshTaskGrid, unboxed here as a long.
			this.OnSubProcessLinkClicked(new MonitorEventArgs((long)cell.Value));
		}

		protected virtual void OnSubProcessLinkClicked(MonitorEventArgs e)
		{
			SubProcessLinkClicked?.Invoke(this, e);
		}

		protected override void RefreshTaskGrid(JobMonitoringInfoBase flowInfo)
		{
			// The grid is made visible even when there are no started tasks; in that case the
			// existing rows stay as they were.
			workflowTaskGrid.Visible = true;
			if (flowInfo.TasksStarted == null)
				return;

			foreach (var taskInfo in flowInfo.TasksStarted)
			{
				// Matching is by name, so two tasks with the same name share one row and the later
				// one wins.
				var row = GetRow(taskInfo.Name);
				if (row == null)
				{
					var rowIndex = workflowTaskGrid.Rows.Add();
					row = this.workflowTaskGrid.Rows[rowIndex];
				}
				// The row style reuses column styles: Error gives red text, Running blue, and
				// Success green. Any other status leaves the row's previous style in place.
				if (EnumProcessor.GetDescription(typeof(JobStatus), taskInfo.Status) == "Error")
				{
					row.DefaultCellStyle = this.ErrorInfo.DefaultCellStyle;
				}
				else if (EnumProcessor.GetDescription(typeof(JobStatus), taskInfo.Status) == "Running")
				{
					row.DefaultCellStyle = this.Status.DefaultCellStyle;
				}
				else if (EnumProcessor.GetDescription(typeof(JobStatus), taskInfo.Status) == "Success")
				{
					row.DefaultCellStyle = this.Progress.DefaultCellStyle;
				}
				row.Cells[TaskName.Name].Value = taskInfo.Name;
				// A Queued task has its start time cleared. A DateTime.MinValue start time keeps
				// whatever the cell already showed.
				if (EnumProcessor.GetDescription(typeof(JobStatus), taskInfo.Status) == "Queued")
				{
					row.Cells[Started.Name].Value = null;
				}
				else if (taskInfo.StartTime != DateTime.MinValue)
				{
					row.Cells[Started.Name].Value = taskInfo.StartTime.ToLocalTime();
				}
				row.Cells[Progress.Name].Value = taskInfo.NormalProgress;
				row.Cells[ErrorProgress.Name].Value = taskInfo.ErrorProgress;
				row.Cells[Status.Name].Value = EnumProcessor.GetDescription(typeof(JobStatus), taskInfo.Status);
				// A null ErrorInfo or an Id of zero or less leaves the earlier error message or
				// link untouched.
				if (taskInfo.ErrorInfo != null)
				{
					row.Cells[ErrorInfo.Name].Value = taskInfo.ErrorInfo.Message;
				}
				if (taskInfo.Id > 0)
				{
					row.Cells[SubProcess.Name].Value = taskInfo.Id;
				}
			}
		}

		/// <summary>
		/// This is a linear scan comparing each cell's text with the name, and it returns the first
		/// match or null.
		/// </summary>
		private DataGridViewRow GetRow(string taskName)
		{
			foreach (DataGridViewRow row in this.workflowTaskGrid.Rows)
			{
				if (row.Cells[TaskName.Name] == null)
					continue;

				if (row.Cells[TaskName.Name].Value?.ToString() == taskName)
				{
					return row;
				}
			}
			return null;
		}

		protected override void LocalizeStrings()
		{
			// The base runs first; then the column headers are replaced with localized text,
			// overriding the designer defaults.
			base.LocalizeStrings();
			this.TaskName.HeaderText = Localizable.Controls.WorkflowMonitoringGridControl_TaskName_HeaderText;
			this.Status.HeaderText = Localizable.Controls.WorkflowMonitoringGridControl_Status_HeaderText;
			this.Started.HeaderText = Localizable.Controls.WorkflowMonitoringGridControl_Started_HeaderText;
			this.Progress.HeaderText = Localizable.Controls.WorkflowMonitoringGridControl_Progress_HeaderText;
			this.ErrorProgress.HeaderText = Localizable.Controls.WorkflowMonitoringGridControl_ErrorProgress_HeaderText;
			this.PercentComplete.HeaderText = Localizable.Controls.WorkflowMonitoringGridControl_PercentComplete_HeaderText;
			this.ErrorInfo.HeaderText = Localizable.Controls.WorkflowMonitoringGridControl_ErrorInfo_HeaderText;
			this.SubProcess.HeaderText = Localizable.Controls.WorkflowMonitoringGridControl_SubProcess_HeaderText;
		}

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
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
			this.workflowTaskGrid = new Selmerel.WindowsControls.SelmerelDataGridView();
			this.TaskName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Status = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Started = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Progress = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ErrorProgress = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.PercentComplete = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ErrorInfo = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.SubProcess = new System.Windows.Forms.DataGridViewLinkColumn();
			((System.ComponentModel.ISupportInitialize)(this.workflowTaskGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// workflowTaskGrid
			// 
			this.workflowTaskGrid.AllowUserToAddRows = false;
			this.workflowTaskGrid.AllowUserToDeleteRows = false;
			this.workflowTaskGrid.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
			this.workflowTaskGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.workflowTaskGrid.BackgroundColor = System.Drawing.SystemColors.Window;
			this.workflowTaskGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.workflowTaskGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.workflowTaskGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.workflowTaskGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TaskName,
            this.Status,
            this.Started,
            this.Progress,
            this.ErrorProgress,
            this.PercentComplete,
            this.ErrorInfo,
            this.SubProcess});
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle3.NullValue = null;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.workflowTaskGrid.DefaultCellStyle = dataGridViewCellStyle3;
			this.workflowTaskGrid.DisplayDeleteCommand = false;
			this.workflowTaskGrid.DisplayNullValues = false;
			this.workflowTaskGrid.DisplayRowNumbers = false;
			this.workflowTaskGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.workflowTaskGrid.GridColor = System.Drawing.Color.LightGray;
			this.workflowTaskGrid.Location = new System.Drawing.Point(0, 0);
			this.workflowTaskGrid.MRUTag = null;
			this.workflowTaskGrid.Name = "workflowTaskGrid";
			this.workflowTaskGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.workflowTaskGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
			this.workflowTaskGrid.RowHeadersVisible = false;
			this.workflowTaskGrid.RowHeadersWidth = 4;
			this.workflowTaskGrid.ShowRowErrors = false;
			this.workflowTaskGrid.Size = new System.Drawing.Size(421, 184);
			this.workflowTaskGrid.TabIndex = 1;
			// 
			// TaskName
			// 
			this.TaskName.HeaderText = "Task Name";
			this.TaskName.Name = "TaskName";
			this.TaskName.ReadOnly = true;
			this.TaskName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			// 
			// Status
			// 
			dataGridViewCellStyle5.ForeColor = System.Drawing.Color.Blue;
			this.Status.DefaultCellStyle = dataGridViewCellStyle5;
			this.Status.HeaderText = "Status";
			this.Status.Name = "Status";
			// 
			// Started
			// 
			this.Started.HeaderText = "Started";
			this.Started.Name = "Started";
			this.Started.ReadOnly = true;
			// 
			// Progress
			// 
			dataGridViewCellStyle6.ForeColor = System.Drawing.Color.Green;
			this.Progress.DefaultCellStyle = dataGridViewCellStyle6;
			this.Progress.HeaderText = "Progress";
			this.Progress.Name = "Progress";
			this.Progress.ReadOnly = true;
			// 
			// ErrorProgress
			// 
			dataGridViewCellStyle7.ForeColor = System.Drawing.Color.Red;
			this.ErrorProgress.DefaultCellStyle = dataGridViewCellStyle7;
			this.ErrorProgress.HeaderText = "Error Progress";
			this.ErrorProgress.Name = "ErrorProgress";
			this.ErrorProgress.ReadOnly = true;
			// 
			// PercentComplete
			// 
			this.PercentComplete.HeaderText = "% Complete";
			this.PercentComplete.Name = "PercentComplete";
			this.PercentComplete.ReadOnly = true;
			// 
			// ErrorInfo
			// 
			dataGridViewCellStyle8.ForeColor = System.Drawing.Color.Red;
			this.ErrorInfo.DefaultCellStyle = dataGridViewCellStyle8;
			this.ErrorInfo.HeaderText = "Errors";
			this.ErrorInfo.Name = "ErrorInfo";
			// 
			// SubProcess
			// 
			this.SubProcess.HeaderText = "Sub Process";
			this.SubProcess.Name = "SubProcess";
			this.SubProcess.ReadOnly = true;
			this.SubProcess.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// WorkflowMonitoringGridControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.workflowTaskGrid);
			this.helpProvider.SetHelpKeyword(this, "Transfer_Progress.htm");
			this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.Name = "WorkflowMonitoringGridControl";
			this.helpProvider.SetShowHelp(this, true);
			this.Size = new System.Drawing.Size(421, 184);
			((System.ComponentModel.ISupportInitialize)(this.workflowTaskGrid)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
