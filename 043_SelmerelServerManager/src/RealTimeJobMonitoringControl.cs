/*
 * Shows server jobs in a read-only grid with a toolbar, and lets the user pick, step through and
 * open jobs. Assigning JobInfos rebuilds the rows through RefreshView and AddRow. AddRow writes
 * fourteen values per job in the same order as the fourteen columns made in BuildGrid, stores the
 * JobInfo in the row Tag and colors the row by its status group. The selection methods read those
 * Tags back, and a right-clicked row tracked in RowLastSelected takes precedence. The constructor
 * wires the grid events and a Timer whose ticks refresh the enabled state of the toolbar commands,
 * and Clean detaches and stops that Timer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	/// <summary>
	/// Clean undoes the Timer subscription that the constructor makes.
	/// </summary>
	public class RealTimeJobMonitoringControl : BaseUserControl, ICleanable
	{
		/// <summary>
		/// Backing field for JobInfos; while it is null, RefreshView leaves the grid untouched.
		/// </summary>
		private JobInfo[] _JobInfos;

        #region SubTypes

        public enum JobInfoListMode
		{
			MyJobs,
			AllJobs,
			RunningJobs,
			QueuedJobs,
		}

		#endregion

		#region Instance Vars
		
		public JobInfoListMode Mode = JobInfoListMode.AllJobs;
		private SelmerelToolbar selmerelToolbar;
		/// <summary>
		/// Each row's Tag holds the JobInfo the row was built from, and the selection and
		/// double-click handlers depend on that.
		/// </summary>
		private JobListGrid dataGridView1;
		#endregion

		#region Constructors

		public RealTimeJobMonitoringControl(DocumentWindowJobList documentWindowJobList)
		{
			// Stored before InitializeComponent and BuildToolbar so that the toolbar builder
			// receives it.
			DocumentWindowJobList = documentWindowJobList;
			InitializeComponent();

			// In the designer the constructor stops here, so the Timer never starts and the grid
			// gets no columns or handlers.
			if (DesignMode)
				return; // Don't run any of the code below in design mode.

			Timer.Start();

			this.dataGridView1.MRUTag = "JobListGrid";
            this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseDown);
            this.dataGridView1.CellDoubleClick += dataGridView1_CellDoubleClick;
            Timer.Tick += Instance_TimerTick;

            // The columns must exist before any JobInfos assignment adds rows.
            this.BuildGrid();
			this.BuildToolbar();
		}

		#endregion

		#region Properties

		public DocumentWindowJobList DocumentWindowJobList { get; set; }
		
		public JobInfo[] JobInfos
		{
			get { return _JobInfos; }
			set
			{
				_JobInfos = value;
				// Every assignment rebuilds the grid, even when the same array is set again.
				RefreshView();
			}
		}

		public JobListFilter JobListFilter
		{
			get { return _JobListFilter; }
			set { _JobListFilter = value; }
		}

		#endregion

		#region Public Methods

		public void Clean()
		{
			// The tick handler is detached before the Timer stops, so no further toolbar refresh
			// reaches this control.
			Timer.Tick -= Instance_TimerTick;
			Timer.Stop();
		}

        #endregion
		#region Private Methods
        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // A double-click on a column header gives a RowIndex of -1 and is ignored here.
                if (e.RowIndex < 0 || e.RowIndex > dataGridView1.Rows.Count)
                    return; // out of range

                // Rows whose Tag is not a JobInfo are ignored.
                if (!(dataGridView1.Rows[e.RowIndex].Tag is JobInfo jobsInfo))
                    return;
                // Open the monitor window 
                TransferStarter.MonitorItem(jobsInfo);
            }
            catch (ServerException ex)
            {
                // Only ServerException is caught and shown to the user; any other exception leaves
                // the handler.
                InfoBox.ShowError(this, ex);
            }
        }

        private void Instance_TimerTick(object sender, EventArgs e)
		{
			// Re-evaluates the enabled state of each toolbar command on every tick.
			IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar.CommandLinks);
		}

		/// <summary>
		/// Row index of the last right-click; it is -1 until the first right-click and after one
		/// that missed all rows, since HitTest reports -1 for headers and empty space.
		/// </summary>
		private int RowLastSelected = -1;

		private void dataGridView1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only right-clicks change the selection here; left-click selection is left to the
			// grid.
			if (e.Button != MouseButtons.Right)
				return;

			// if the Ctrl key is not pressed, we deselect all selected rows
			if((ModifierKeys & Keys.Control) != Keys.Control)
			{
				foreach( DataGridViewRow row in this.dataGridView1.Rows)
					row.Selected = false;
			}

			DataGridView.HitTestInfo hit = ((DataGridView)sender).HitTest(e.X,e.Y);

			if(hit.Type == System.Windows.Forms.DataGridViewHitTestType.Cell)
			{
				if(!this.dataGridView1.Rows[hit.RowIndex].Selected)
					this.dataGridView1.Rows[hit.RowIndex].Selected = true;
			}

			// Recorded even when the hit was not a cell, so a click outside the rows resets it to
			// -1.
			RowLastSelected = hit.RowIndex;
		}

		/// <summary>
		/// Prefers the right-clicked row while it is still selected and otherwise falls back to
		/// SelectedRows[0]; returns null when nothing is selected or when the Tag is not a JobInfo.
		/// </summary>
		public JobInfo GetSelectedJobInfo()
		{
			if(this.dataGridView1.SelectedRows.Count == 0)
				return null;

			if((RowLastSelected >= 0 && RowLastSelected < this.dataGridView1.Rows.Count) && 
				dataGridView1.Rows[RowLastSelected].Selected)
				return this.dataGridView1.Rows[RowLastSelected].Tag as JobInfo;
			else
				return this.dataGridView1.SelectedRows[0].Tag as JobInfo;
		}
		
		/// <summary>
		/// Leaves exactly one row selected; an out-of-range index changes nothing.
		/// </summary>
		public void SetSelectedJobInfo(int rowIndex)
		{
			if(rowIndex < 0 || rowIndex >= this.dataGridView1.Rows.Count)
				return;

			// deselect all already selected
			foreach( DataGridViewRow row in this.dataGridView1.Rows)
				row.Selected = false;

			dataGridView1.Rows[rowIndex].Selected = true;
		}

		/// <summary>
		/// Example: with five rows and row 2 selected it returns 3, while with row 4 selected it
		/// returns -1, as it does with no selection; together with SetSelectedJobInfo it steps
		/// through the list.
		/// </summary>
		public int GetNextJobInfoIndex()
		{
			if(this.dataGridView1.SelectedRows.Count == 0)
				return -1;
			
			if(this.dataGridView1.SelectedRows[0].Index >= this.dataGridView1.Rows.Count - 1)
				return -1;

			return this.dataGridView1.SelectedRows[0].Index + 1;
		}

		/// <summary>
		/// Mirrors GetNextJobInfoIndex: row 0 selected or no selection gives -1, and row 3 selected
		/// gives 2.
		/// </summary>
		public int GetPreviousJobInfoIndex()
		{
			if(this.dataGridView1.SelectedRows.Count == 0)
				return -1;
			
			if(this.dataGridView1.SelectedRows[0].Index == 0)
				return -1;

			return this.dataGridView1.SelectedRows[0].Index - 1;
		}
		
		/// <summary>
		/// A null JobInfos keeps the current rows; otherwise every row is dropped and rebuilt,
		/// which also drops the current selection.
		/// </summary>
		public void RefreshView()
		{
			if (JobInfos == null)
				return;

			this.dataGridView1.Rows.Clear();
          
		    foreach (var jobInfo in JobInfos)
				AddRow(jobInfo);
			
			// Assigning MRUTag to itself runs its setter again after the rows are rebuilt; this is
			// skipped when no tag is set.
			if (!string.IsNullOrEmpty(dataGridView1.MRUTag))
				dataGridView1.MRUTag = dataGridView1.MRUTag;
        }

		/// <summary>
		/// Subclasses may override this, but the values passed to Rows.Add must keep the order and
		/// count of the columns added in BuildGrid.
		/// </summary>
		protected virtual void AddRow(JobInfo jobInfo)
		{
			var duration     = CalculateDuration(jobInfo.StartTime, jobInfo.EndTime);
			// An id of 0 shows as an empty cell rather than as 0.
			var parentId     = (jobInfo.ParentId == 0) ? string.Empty : jobInfo.ParentId.ToString();
			var scheduleitem = (jobInfo.ScheduleItemId == 0) ? string.Empty : jobInfo.ScheduleItemId.ToString();

			// Rows.Add returns the new row's index, which is then used to attach the Tag and set
			// the color.
			int index = dataGridView1.Rows.Add(jobInfo.JobId, 
			                                   parentId, 
			                                   jobInfo.Priority, 
			                                   jobInfo.ProcessType, 
			                                   jobInfo.Name,
			                                   jobInfo.StartTime, 
			                                   duration, 
			                                   jobInfo.Status, 
			                                   scheduleitem,
			                                   jobInfo.NotificationStatus,
			                                   jobInfo.JobGroup,
			                                   jobInfo.RecordsWithErrors,
			                                   jobInfo.RecordsWithWarnings,
			                                   jobInfo.UserInfo.FullUserName);

			dataGridView1.Rows[index].Tag = jobInfo;

			SetColor(dataGridView1.Rows[index], jobInfo.Status);
		}

		private void SetColor(DataGridViewRow dataGridViewRow, string status)
		{
			// The status arrives as the enum's description text and is turned back into a
			// JobStatus so its group can be found.
			var jobStatus = (JobStatus)EnumProcessor.GetValueForDescription(typeof(JobStatus), status, false);
			var jobGroup = jobStatus.GetGroup();

			// Groups other than these three keep the grid's default text color.
			switch (jobGroup)
			{
				case "Error":
	            	dataGridViewRow.DefaultCellStyle.ForeColor = Color.Red;
					break;
				case "Running":
					dataGridViewRow.DefaultCellStyle.ForeColor = Color.Green;
					break;
				case "Done":
					dataGridViewRow.DefaultCellStyle.ForeColor = Color.Blue;
					break;
			}
		}
		 
		/// <summary>
		/// Example: a start of 10:00:00 and an end of 12:30:05 on the next day give Days 1 and
		/// Hours 2, so 26 hours and the text 26:30:05. Adding Days*24 stops durations over a day
		/// from wrapping. A missing start or end gives an empty string.
		/// </summary>
		protected string CalculateDuration(DateTime? start, DateTime? end)
		{
			if (!start.HasValue || !end.HasValue)
				return string.Empty;

			var duration = end.Value - start.Value;
			var hours = duration.Hours;

			if (duration.Days > 0)
				hours += (duration.Days*24);

			return $"{hours:D2}:{duration.Minutes:D2}:{duration.Seconds:D2}";
		}

        #endregion
        #region Designer
        private Selmerel.IDE.SelmerelNavigationBarPanel navigationBarPanel;
        private Selmerel.IDE.SelmerelNavigationBarPanel navigationBarPanelJobs;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private JobListFilter _JobListFilter = new JobListFilter();

        /// <summary>
        /// Adds fourteen read-only text columns whose order is the positional contract AddRow
        /// relies on; the column named EndTime holds the formatted duration, not an end time.
        /// </summary>
        protected virtual void BuildGrid()
		{
			var column = new DataGridViewTextBoxColumn();
            column.HeaderText = Localizable.Controls.Job_JobId;
            column.Name = "Job";
            column.ReadOnly = true;
			column.Width = 50;
			this.dataGridView1.Columns.Add(column);

			var column_parentid = new DataGridViewTextBoxColumn();
            column_parentid.HeaderText = Localizable.Controls.Job_Parent;
			column_parentid.Name = "ParentId";
			column_parentid.ReadOnly = true;
			column_parentid.Width = 50;
			this.dataGridView1.Columns.Add(column_parentid);

			var column_priority = new DataGridViewTextBoxColumn();
            column_priority.HeaderText = Localizable.Controls.Job_Priority;
			column_priority.Name = "Priority";
			column_priority.ReadOnly = true;
			column_priority.Width = 50;
			this.dataGridView1.Columns.Add(column_priority);

			var column_jobtype = new DataGridViewTextBoxColumn();
            column_jobtype.HeaderText = Localizable.Controls.Job_JobType;
			column_jobtype.Name = "JobType";
			column_jobtype.ReadOnly = true;
			column_jobtype.Width = 80;
			this.dataGridView1.Columns.Add(column_jobtype);

			var column_name = new DataGridViewTextBoxColumn();
            column_name.HeaderText = Localizable.Controls.Job_JobFile;
			column_name.Name = "NameColumn";
			column_name.ReadOnly = true;
			column_name.Width = 200;
			this.dataGridView1.Columns.Add(column_name);

			var column_start = new DataGridViewTextBoxColumn();
            column_start.HeaderText = Localizable.Controls.Job_Started;
			column_start.Name = "StartTime";
			column_start.ReadOnly = true;
			column_start.Width = 120;
			this.dataGridView1.Columns.Add(column_start);

			var column_end = new DataGridViewTextBoxColumn();
		    column_end.HeaderText = Localizable.Controls.Job_Duration;
			column_end.Name = "EndTime";
            column_end.ReadOnly = true;
			column_end.Width = 120;
			this.dataGridView1.Columns.Add(column_end);

			var column_status = new DataGridViewTextBoxColumn();
            column_status.HeaderText = Localizable.Controls.Job_Status;
			column_status.Name = "Status";
            column_status.ReadOnly = true;
			column_status.Width = 100;
			this.dataGridView1.Columns.Add(column_status);

			var column_ScheduledJobId = new DataGridViewTextBoxColumn();
            column_ScheduledJobId.HeaderText = Localizable.Controls.Job_ScheduledJob;
			column_ScheduledJobId.Name = "ScheduledJobId";
			column_ScheduledJobId.ReadOnly = true;
			column_ScheduledJobId.Width = 75;
			this.dataGridView1.Columns.Add(column_ScheduledJobId);

			var column_NotificationStatus = new DataGridViewTextBoxColumn();
		    column_NotificationStatus.HeaderText = Localizable.Controls.Job_EmailStatus;
			column_NotificationStatus.Name = "NotificationStatus";
            column_NotificationStatus.ReadOnly = true;
			column_NotificationStatus.Width = 100;
			this.dataGridView1.Columns.Add(column_NotificationStatus);

		    var column_JobGroup = new DataGridViewTextBoxColumn();
            column_JobGroup.HeaderText = Localizable.Controls.Job_JobGroup;
		    column_JobGroup.Name = "JobGroup";
		    column_JobGroup.ReadOnly = true;
		    column_JobGroup.Width = 120;
		    this.dataGridView1.Columns.Add(column_JobGroup);

            var column_ErrorRecords = new DataGridViewTextBoxColumn();
            column_ErrorRecords.HeaderText = Localizable.Controls.Job_ErrorRecords;
            column_ErrorRecords.Name = "ErrorRec";
            column_ErrorRecords.ReadOnly = true;
            column_ErrorRecords.Width = 90;
            this.dataGridView1.Columns.Add(column_ErrorRecords);

            var column_WarnRecords = new DataGridViewTextBoxColumn();
            column_WarnRecords.HeaderText = Localizable.Controls.Job_WarnRecords;
            column_WarnRecords.Name = "WarningRec";
            column_WarnRecords.ReadOnly = true;
            column_WarnRecords.Width = 90;
            this.dataGridView1.Columns.Add(column_WarnRecords);

            var column_UserId = new DataGridViewTextBoxColumn();
            column_UserId.HeaderText = Localizable.Controls.Job_User;
            column_UserId.Name = "UserId";
            column_UserId.ReadOnly = true;
            column_UserId.Width = 70;
            this.dataGridView1.Columns.Add(column_UserId);
        }

		protected virtual void BuildToolbar()
		{
			var builder = new ServerToolbarBuilder();
			// The builder receives the toolbar, the grid and the document window passed to the
			// constructor.
			builder.BuildJoblistToolBar(this.selmerelToolbar, this.dataGridView1, DocumentWindowJobList);
		}

		#endregion

        #region Designer generated code

        /// <summary>
        /// Nests the grid inside navigationBarPanelJobs in the second split panel, below a toolbar
        /// docked at the top; the grid is read-only, and users cannot add, delete or resize rows.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.navigationBarPanel = new Selmerel.IDE.SelmerelNavigationBarPanel();
            this.selmerelToolbar = new Selmerel.IDE.SelmerelToolbar();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.navigationBarPanelJobs = new Selmerel.IDE.SelmerelNavigationBarPanel();
            this.dataGridView1 = new JobListGrid();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel)).BeginInit();
            this.navigationBarPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelJobs)).BeginInit();
            this.navigationBarPanelJobs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // navigationBarPanel
            // 
            this.navigationBarPanel.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBarPanel.Controls.Add(this.splitContainer1);
            this.navigationBarPanel.Controls.Add(this.selmerelToolbar);
            this.navigationBarPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBarPanel.Location = new System.Drawing.Point(0, 0);
            this.navigationBarPanel.Name = "navigationBarPanel";
            this.navigationBarPanel.Size = new System.Drawing.Size(812, 613);
            this.navigationBarPanel.TabIndex = 2;
            this.navigationBarPanel.Text = "Server Jobs";
            // 
            // selmerelToolbar
            // 
            this.selmerelToolbar.BackColor = System.Drawing.SystemColors.Window;
            this.selmerelToolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.selmerelToolbar.Location = new System.Drawing.Point(1, 1);
            this.selmerelToolbar.Name = "selmerelToolbar";
            this.selmerelToolbar.Size = new System.Drawing.Size(810, 23);
            this.selmerelToolbar.TabIndex = 0;
            this.selmerelToolbar.Text = "selmerelToolbar";
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(1, 24);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.Window;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.Panel2.Controls.Add(this.navigationBarPanelJobs);
            this.splitContainer1.Size = new System.Drawing.Size(810, 588);
            this.splitContainer1.SplitterDistance = 270;
            this.splitContainer1.TabIndex = 1;
            // 
            // navigationBarPanelJobs
            // 
            this.navigationBarPanelJobs.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBarPanelJobs.Controls.Add(this.dataGridView1);
            this.navigationBarPanelJobs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBarPanelJobs.Location = new System.Drawing.Point(0, 0);
            this.navigationBarPanelJobs.Name = "navigationBarPanelJobs";
            this.navigationBarPanelJobs.Size = new System.Drawing.Size(536, 588);
            this.navigationBarPanelJobs.Style = QuaneniaSoftware.UI.WinForms.Controls.Navigation.NavigationBarPanelStyle.ListMouseOver;
            this.navigationBarPanelJobs.TabIndex = 2;
            this.navigationBarPanelJobs.Text = "Real Time Jobs";
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView1.DisplayDeleteCommand = true;
            this.dataGridView1.DisplayNullValues = false;
            this.dataGridView1.DisplayRowNumbers = false;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.GridColor = System.Drawing.Color.LightGray;
            this.dataGridView1.Location = new System.Drawing.Point(0, 18);
            this.dataGridView1.MRUTag = null;
            this.dataGridView1.Name = "selmerelDataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridView1.RowHeadersWidth = 38;
            this.dataGridView1.ShowCellToolTips = false;
            this.dataGridView1.Size = new System.Drawing.Size(536, 570);
            this.dataGridView1.TabIndex = 0;
            // 
            // RealTimeJobMonitoringControl
            // 
            this.Controls.Add(this.navigationBarPanel);
            this.Name = "RealTimeJobMonitoringControl";
            this.Size = new System.Drawing.Size(812, 613);
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel)).EndInit();
            this.navigationBarPanel.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelJobs)).EndInit();
            this.navigationBarPanelJobs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// After calling the base implementation, replaces the fixed designer texts of both panels
        /// and the toolbar with localized strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            this.navigationBarPanel.Text = Localizable.Controls.RealTimeJobMonitoringControl_navigationBarPanel_Text;
            this.selmerelToolbar.Text = Localizable.Controls.RealTimeJobMonitoringControl_selmerelToolbar_Text;
            this.navigationBarPanelJobs.Text = Localizable.Controls.RealTimeJobMonitoringControl_navigationBarPanelJobs_Text;
        }

        #endregion
    }
}
