/*
 * A WinForms grid control lists scheduled transfer jobs, one read-only row for each item in
 * ScheduleItems. Assigning ScheduleItems rebuilds every row through RefreshGrid, which adds the
 * rows with AddGridRow, then writes the Active text, then runs SetError on each row. UpdateGrid
 * rewrites a single existing row in place. Row i is read together with ScheduleItems[i], so the
 * rows and the list must keep the same order and count. _Refreshing stops the dirty-state handler
 * from raising ActiveCheckChanged while rows are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public class ScheduleListGrid : SelmerelDataGridView
    {
        /// <summary>
        /// True only while the ScheduleItems setter rebuilds the rows, so cell changes made by the
        /// rebuild do not reach ActiveCheckChanged.
        /// </summary>
        bool _Refreshing = false;
        private List<ScheduledJobTransfer> _ScheduleItems;

        public event EventHandler<EventArgs> ActiveCheckChanged;

        public ScheduleListGrid()
        {
            InitializeComponent();
            // Sorting is turned off for every column because a reordered row would no longer match
            // the ScheduleItems entry at the same index that UpdateGrid and SetError read.
            foreach (var column in Columns)
            {
                ((DataGridViewColumn)column).SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            CurrentCellDirtyStateChanged += ScheduleListGrid_CurrentCellDirtyStateChanged;

        }

        /// <summary>
        /// Read only inside RefreshGrid, so a change is shown after the next refresh.
        /// </summary>
        public bool ShowVirtualModelColumns { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<ScheduledJobTransfer> ScheduleItems
        {
            get
            {
                return _ScheduleItems;
            }

            set
            {
                // Set before RefreshGrid so the handler ignores the dirty-state events the rebuild
                // fires.
                _Refreshing = true;
                _ScheduleItems = value;
                RefreshGrid();
                _Refreshing = false;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MailSetup MailSetup { get; set; }
        
        public bool IsRealTime { get; set; }

        /// <summary>
        /// Column 0 is Active, the first column added in InitializeComponent. The edit is committed
        /// right away so the new value is in the cell when listeners read it.
        /// </summary>
        private void ScheduleListGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            if (CurrentCell.ColumnIndex == 0 && ActiveCheckChanged != null)
                ActiveCheckChanged.Invoke(this, EventArgs.Empty);

            CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        public void RefreshGrid()
        {
            // Both virtual-model columns are shown or hidden together.
            VirtualModelId.Visible = VirtualEntity.Visible = ShowVirtualModelColumns;

            base.Rows.Clear();

            // A null list leaves the grid empty, because the rows were cleared first.
            if (ScheduleItems == null) return;

            foreach (var item in ScheduleItems)
            {
                AddGridRow(item);
            }

            // AddGridRow put the raw IsActive bool in the Active cell, and this pass replaces it
            // with display text.
            for (int i = 0; i < ScheduleItems.Count; i++)
            {
                var row = Rows[i];

                if (ScheduleItems[i].IsActive)
                {
                    row.Cells[Active.Name].Value = Localizable.Strings.Yes1;
                }
                else
                {
                    row.Cells[Active.Name].Value = "No";
                }
            }

            // Errors are set only after every row exists, because SetError indexes Rows by
            // position.
            for (int i = 0; i < ScheduleItems.Count; i++)
            {
                SetError(i);
            }
        }

        /// <summary>
        /// The index must be valid for both Rows and ScheduleItems. The ScheduleType column is not
        /// touched here and keeps what AddGridRow wrote.
        /// </summary>
        public void UpdateGrid(int index)
        {
            var row      = Rows[index];
            var jobs = ScheduleItems[index];

            if (jobs.IsActive)
            {
                row.Cells[Active.Name].Value = Localizable.Strings.Yes;
            }
            else
            {
                row.Cells[Active.Name].Value = "No";

            }
            
            row.Cells[VirtualModelId.Name].Value   = jobs.VirtualModelId;
            row.Cells[VirtualEntity.Name].Value    = jobs.VirtualModelEntity;
            row.Cells[ScheduleName.Name].Value     = jobs.Name;

            // Transfer File Path
            
            var fileloc        = (string)row.Cells[TransferFilePath.Name].Value;
            // The cell holds the path plus any " [ArchiveStartItem]" suffix. For FilePath "C:\in"
            // and ArchiveStartItem "a.zip" the cell reads "C:\in [a.zip]", which never equals
            // FilePath, so that cell is rewritten on each call.
            if (jobs.FilePath != fileloc)
            {
                row.Cells[TransferFilePath.Name].Value = string.IsNullOrEmpty(jobs.ArchiveStartItem) ?
                    jobs.FilePath : jobs.FilePath + " [" + jobs.ArchiveStartItem + "]";
                SetError(index);
            }

            var schedulestr = (string)row.Cells[ScheduleDetail.Name].Value;
            if (jobs.Schedule.Detail != schedulestr)
            {
                row.Cells[ScheduleDetail.Name].Value = jobs.Schedule.Detail;
            }

            // Task Id
            var taskid  = row.Cells[TaskId.Name].Value;

            // The cell may hold an int64 or a boxed value from another path, so it is converted
            // before comparing with Id.
            if (taskid == null || Convert.ToInt64(taskid) != jobs.Id)
            {
                row.Cells[TaskId.Name].Value = jobs.Id;
            }

            // Next Run
            var nextrun = jobs.NextRunTimer.UtcDateTime.ToLocalTimeWithMinMaxCheck();
            // The two sentinel dates blank the cell. A RunOnceSchedule whose NextRunTimer is
            // already past keeps the value the cell already had.
            if (nextrun != Schedule.DateTimeMaxValue && nextrun != DateTime.MinValue)
            {
                if (!(jobs.Schedule is RunOnceSchedule) || jobs.NextRunTimer > DateTime.Now.ToUniversalTime())
                    row.Cells[NextRun.Name].Value = jobs.NextRunTimer.UtcDateTime.ToLocalTimeWithMinMaxCheck();
            }
            else
            {
                row.Cells[NextRun.Name].Value = null;
            }

            row.Cells[TraceFilePath.Name].Value = jobs.TraceFilePath.UncPath;
            row.Cells[TraceLevel.Name].Value = jobs.TraceLevel.ToString();

            // Last Run
            if (jobs.Started.Date != DateTime.MinValue)
            {
                row.Cells[LastRun.Name].Value = jobs.Started.UtcDateTime.ToLocalTimeWithMinMaxCheck();
            }
            else
            {
                // A Started date of DateTime.MinValue marks a job that has not run, so the cell is
                // left blank.
                row.Cells[LastRun.Name].Value = null;
            }
            
            SetError(index);
        }

        /// <summary>
        /// The first message from the job's own verification wins. Mail settings are checked only
        /// when the job passes, MailSetup is set and the job's notification email is enabled. A
        /// fresh context keeps the job's messages out of that second check.
        /// </summary>
        public void SetError(int rowIndex)
        {
            var schedule = ScheduleItems[rowIndex];

            var context = new VerificationContext();
            schedule.Verify(context);

            if (context.Messages.Count > 0)
            {
                Rows[rowIndex].ErrorText = context.Messages[0].Message;
                return;
            }

            Rows[rowIndex].ErrorText = string.Empty;

            if (MailSetup is null) return;

            // only verify email if its enabled
            context = new VerificationContext();
            if (schedule.NotificationEmail != null && schedule.NotificationEmail.IsEnabled)
            {
                MailSetup.Verify(context);
                if (context.Messages.Count > 0)
                {
                    Rows[rowIndex].ErrorText = context.Messages[0].Message;
                }
            }
        }

        /// <summary>
        /// Appends one row and does not set its error text, which RefreshGrid does afterward.
        /// </summary>
        public void AddGridRow(ScheduledJob item)
        {
            //Last Run
            object lastRun;
            if (item.Started.Date != DateTime.MinValue)
            {
                lastRun = item.Started.UtcDateTime.ToLocalTimeWithMinMaxCheck();
            }
            else
            {
                lastRun = null;
            }

            //Next Run

            object nextRun;
            // NextRunTimer at Schedule.DateTimeMaxValue, or a run-once timer already in the past,
            // gives a blank Next Run cell.
            if (item.NextRunTimer != Schedule.DateTimeMaxValue && !(item.Schedule is RunOnceSchedule && item.NextRunTimer < DateTime.Now.ToUniversalTime()) ) // SCH-1814: Not to rely on Next Run for RunOnceSchedule if NextRunTimer is updated locally
            {
                nextRun = item.NextRunTimer.UtcDateTime.ToLocalTimeWithMinMaxCheck();

            }
            else
            {
                nextRun = null;
            }

            //Next Run
            if (    item.Schedule is RunOnFileDropSchedule
                    || item.Schedule is RunContinuouslySchedule
                    || !item.IsActive)
            {
                // File-drop and continuous schedules have no fixed next time, and inactive jobs
                // will not run, so these rows show no Next Run whatever the timer holds.
                nextRun = null;
            }

            //Start - Transfer File Path
            var filepath = item.FilePath;
                
            if (!string.IsNullOrEmpty(item.ArchiveStartItem))
            {
                filepath = item.FilePath + " [" + item.ArchiveStartItem + "]";
            }

            // The values follow the column order given in Columns.AddRange, not the order the
            // fields were created in, so the two lists must change together.
            object[] values = {
                item.IsActive,
                item.Id,
                item.IsVirtualModelCacheJob ? Localizable.Strings.VirtualCache : Localizable.Strings.UserJob,
                item.VirtualModelId,
                item.VirtualModelEntity,
                item.Name,
                nextRun,
                lastRun,
                filepath,
                item.TraceFilePath.UncPath,
                item.TraceLevel.ToString(),
                item.Schedule.Detail
            };
            Rows.Add(values);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Releases the designer container, if one was created, before the base grid disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the twelve read-only text columns and the header, cell and row-header styles.
        /// Users cannot add or delete rows, and selection covers whole rows. VirtualModelId,
        /// VirtualEntity, TraceFilePath and TraceLevel start hidden, and RefreshGrid later sets the
        /// first two from ShowVirtualModelColumns.
        /// </summary>
        private void InitializeComponent()
        {
            var dataGridViewCellStyle1 = new DataGridViewCellStyle();
            var dataGridViewCellStyle2 = new DataGridViewCellStyle();
            var dataGridViewCellStyle3 = new DataGridViewCellStyle();

            Active = new DataGridViewTextBoxColumn();
            VirtualModelId = new DataGridViewTextBoxColumn();
            VirtualEntity = new DataGridViewTextBoxColumn();
            TaskId = new DataGridViewTextBoxColumn();
            ScheduleType = new DataGridViewTextBoxColumn();
            ScheduleName = new DataGridViewTextBoxColumn();
            NextRun = new DataGridViewTextBoxColumn();
            LastRun = new DataGridViewTextBoxColumn();
            TransferFilePath = new DataGridViewTextBoxColumn();
            TraceFilePath = new DataGridViewTextBoxColumn();
            TraceLevel = new DataGridViewTextBoxColumn();
            ScheduleDetail = new DataGridViewTextBoxColumn();

            ((ISupportInitialize)this).BeginInit();
            SuspendLayout();
            // 
            // ScheduleListGrid
            // 
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
            ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            Columns.AddRange(new DataGridViewColumn[] {
                Active,
                TaskId,
                ScheduleType,
                VirtualModelId,
                VirtualEntity,
                ScheduleName,
                NextRun,
                LastRun,
                TransferFilePath,
                TraceFilePath,
                TraceLevel,
                ScheduleDetail});
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = Color.White;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            DefaultCellStyle = dataGridViewCellStyle2;
            ReadOnly = true;
            RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.Control;
            dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = Color.White;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            Size = new Size(695, 226);

            // 
            // Active
            // 
            Active.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            Active.HeaderText = "Active";
            Active.Name = "Active";
            Active.ReadOnly = true;
            Active.Resizable = DataGridViewTriState.True;
            Active.Width = 55;
            //
            // VirtualModelId
            //
            VirtualModelId.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            VirtualModelId.HeaderText = "Virtual Model Id";
            VirtualModelId.Name = "VirtualModelId";
            VirtualModelId.ReadOnly = true;
            VirtualModelId.Visible = false;
            //
            // VirtualEntity
            //
            VirtualEntity.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            VirtualEntity.HeaderText = "Virtual Entity";
            VirtualEntity.Name = "VirtualEntity";
            VirtualEntity.ReadOnly = true;
            VirtualEntity.Visible = false;
            //
            // TaskId
            //
            TaskId.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            TaskId.HeaderText = "Scheduled Job Id";
            TaskId.Name = "TaskId";
            TaskId.ReadOnly = true;
            TaskId.Width = 55;
            //
            // ScheduleType
            //
            ScheduleType.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            ScheduleType.HeaderText = "Schedule Type";
            ScheduleType.Name = "ScheduleType";
            ScheduleType.ReadOnly = true;
            ScheduleType.Width = 150;

            // 
            // ScheduleName
            // 
            ScheduleName.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            ScheduleName.HeaderText = "Name";
            ScheduleName.Name = "ScheduleName";
            ScheduleName.ReadOnly = true;
            ScheduleName.Width = 180;
            // 
            // NextRun
            // 
            NextRun.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            NextRun.HeaderText = "Next Run";
            NextRun.Name = "NextRun";
            NextRun.ReadOnly = true;
            NextRun.SortMode = DataGridViewColumnSortMode.NotSortable;
            NextRun.Width = 150;
            // 
            // LastRun
            // 
            LastRun.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            LastRun.HeaderText = "Last Run";
            LastRun.Name = "LastRun";
            LastRun.ReadOnly = true;
            // 
            // TransferFilePath
            // 
            TransferFilePath.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            TransferFilePath.HeaderText = "File Path";
            TransferFilePath.Name = "TransferFilePath";
            TransferFilePath.ReadOnly = true;
            TransferFilePath.SortMode = DataGridViewColumnSortMode.NotSortable;
            TransferFilePath.Width = 200;
            // 
            // TraceFilePath
            //
            TraceFilePath.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            TraceFilePath.HeaderText = "Trace File Path";
            TraceFilePath.Name = "TraceFilePath";
            TraceFilePath.ReadOnly = true;
            TraceFilePath.Visible = false;

            //
            // TraceLevel
            //
            TraceLevel.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            TraceLevel.HeaderText = "Trace Level";
            TraceLevel.Name = "TraceLevel";
            TraceLevel.ReadOnly = true;
            TraceLevel.Visible = false;

            // 
            // ScheduleDetail
            // 
            ScheduleDetail.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            ScheduleDetail.HeaderText = "Schedule Detail";
            ScheduleDetail.Name = "ScheduleDetail";
            ScheduleDetail.ReadOnly = true;
            ScheduleDetail.SortMode = DataGridViewColumnSortMode.NotSortable;
            ScheduleDetail.Width = 500;

            ((ISupportInitialize)this).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// The Name of each column field is the key used to index row cells throughout the class.
        /// </summary>
        private DataGridViewTextBoxColumn Active;
        private DataGridViewTextBoxColumn VirtualModelId;
        private DataGridViewTextBoxColumn VirtualEntity;
        private DataGridViewTextBoxColumn TaskId;
        private DataGridViewTextBoxColumn ScheduleType;
        private DataGridViewTextBoxColumn ScheduleName;
        private DataGridViewTextBoxColumn NextRun;
        private DataGridViewTextBoxColumn LastRun;
        private DataGridViewTextBoxColumn TransferFilePath;
        private DataGridViewTextBoxColumn TraceFilePath;
        private DataGridViewTextBoxColumn TraceLevel;
        private DataGridViewTextBoxColumn ScheduleDetail;
        #endregion

        public void LocalizeStrings()
        {

        }
    }
}
