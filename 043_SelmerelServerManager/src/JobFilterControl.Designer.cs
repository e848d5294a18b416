namespace Selmerel.ServerManager
{
    partial class JobFilterControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelStatus = new System.Windows.Forms.Label();
            this.checkBoxRecordErrors = new System.Windows.Forms.CheckBox();
            this.checkBoxRecordWarnings = new System.Windows.Forms.CheckBox();
            this.labelJobType = new System.Windows.Forms.Label();
            this.labelJobLevelType = new System.Windows.Forms.Label();
            this.enumComboBoxJobType = new Selmerel.WindowsControls.EnumComboBox();
            this.enumComboBoxStatus = new Selmerel.WindowsControls.EnumComboBox();
            this.labelDateRange = new System.Windows.Forms.Label();
            this.checkBoxOnlyMyJobs = new System.Windows.Forms.CheckBox();
            this.labelGroupBy = new System.Windows.Forms.Label();
            this.enumComboBoxDateRange = new Selmerel.WindowsControls.EnumComboBox();
            this.enumComboBoxGroupBy = new Selmerel.WindowsControls.EnumComboBox();
            this.enumComboBoxJobLevelType = new Selmerel.WindowsControls.EnumComboBox();
            this.bitmapButtonSave = new Selmerel.WindowsControls.BitmapButton();
            this.bitmapButtonDelete = new Selmerel.WindowsControls.BitmapButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // labelStatus
            // 
            this.labelStatus.AutoEllipsis = true;
            this.labelStatus.BackColor = System.Drawing.SystemColors.Window;
            this.labelStatus.Location = new System.Drawing.Point(9, 10);
            this.labelStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(105, 21);
            this.labelStatus.TabIndex = 0;
            this.labelStatus.Text = "Job Status:";
            // 
            // checkBoxRecordErrors
            // 
            this.checkBoxRecordErrors.AutoEllipsis = true;
            this.checkBoxRecordErrors.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxRecordErrors.Location = new System.Drawing.Point(541, 44);
            this.checkBoxRecordErrors.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxRecordErrors.Name = "checkBoxRecordErrors";
            this.checkBoxRecordErrors.Size = new System.Drawing.Size(308, 21);
            this.checkBoxRecordErrors.TabIndex = 5;
            this.checkBoxRecordErrors.Text = "Show Jobs With Record Errors";
            this.checkBoxRecordErrors.UseVisualStyleBackColor = false;
            this.checkBoxRecordErrors.CheckedChanged += new System.EventHandler(this.checkBoxRecordErrors_CheckedChanged);
            // 
            // checkBoxRecordWarnings
            // 
            this.checkBoxRecordWarnings.AutoEllipsis = true;
            this.checkBoxRecordWarnings.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxRecordWarnings.Location = new System.Drawing.Point(857, 44);
            this.checkBoxRecordWarnings.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxRecordWarnings.Name = "checkBoxRecordWarnings";
            this.checkBoxRecordWarnings.Size = new System.Drawing.Size(316, 21);
            this.checkBoxRecordWarnings.TabIndex = 6;
            this.checkBoxRecordWarnings.Text = "Show Jobs With Record Warnings";
            this.checkBoxRecordWarnings.UseVisualStyleBackColor = false;
            this.checkBoxRecordWarnings.CheckedChanged += new System.EventHandler(this.checkBoxRecordWarnings_CheckedChanged);
            // 
            // labelJobType
            // 
            this.labelJobType.AutoEllipsis = true;
            this.labelJobType.BackColor = System.Drawing.SystemColors.Window;
            this.labelJobType.Location = new System.Drawing.Point(310, 9);
            this.labelJobType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelJobType.Name = "labelJobType";
            this.labelJobType.Size = new System.Drawing.Size(98, 21);
            this.labelJobType.TabIndex = 10;
            this.labelJobType.Text = "Job Type:";
            // 
            // labelJobLevelType
            // 
            this.labelJobLevelType.AutoEllipsis = true;
            this.labelJobLevelType.BackColor = System.Drawing.SystemColors.Window;
            this.labelJobLevelType.Location = new System.Drawing.Point(877, 9);
            this.labelJobLevelType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelJobLevelType.Name = "labelJobLevelType";
            this.labelJobLevelType.Size = new System.Drawing.Size(111, 21);
            this.labelJobLevelType.TabIndex = 21;
            this.labelJobLevelType.Text = "Job Level:";
            // 
            // enumComboBoxJobType
            // 
            this.enumComboBoxJobType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxJobType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxJobType.BackColor = System.Drawing.SystemColors.Window;
            this.enumComboBoxJobType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxJobType.FormattingEnabled = true;
            this.enumComboBoxJobType.Location = new System.Drawing.Point(416, 6);
            this.enumComboBoxJobType.Margin = new System.Windows.Forms.Padding(4);
            this.enumComboBoxJobType.Name = "enumComboBoxJobType";
            this.enumComboBoxJobType.Size = new System.Drawing.Size(164, 24);
            this.enumComboBoxJobType.TabIndex = 14;
            this.enumComboBoxJobType.SelectedIndexChanged += new System.EventHandler(this.enumComboBoxJobType_SelectedIndexChanged);
            // 
            // enumComboBoxStatus
            // 
            this.enumComboBoxStatus.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxStatus.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxStatus.BackColor = System.Drawing.SystemColors.Window;
            this.enumComboBoxStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxStatus.FormattingEnabled = true;
            this.enumComboBoxStatus.Location = new System.Drawing.Point(122, 7);
            this.enumComboBoxStatus.Margin = new System.Windows.Forms.Padding(4);
            this.enumComboBoxStatus.Name = "enumComboBoxStatus";
            this.enumComboBoxStatus.Size = new System.Drawing.Size(181, 24);
            this.enumComboBoxStatus.TabIndex = 12;
            this.enumComboBoxStatus.SelectedIndexChanged += new System.EventHandler(this.enumComboBoxStatus_SelectedIndexChanged);
            // 
            // labelDateRange
            // 
            this.labelDateRange.AutoEllipsis = true;
            this.labelDateRange.BackColor = System.Drawing.SystemColors.Window;
            this.labelDateRange.Location = new System.Drawing.Point(588, 9);
            this.labelDateRange.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelDateRange.Name = "labelDateRange";
            this.labelDateRange.Size = new System.Drawing.Size(125, 21);
            this.labelDateRange.TabIndex = 25;
            this.labelDateRange.Text = "Date Range:";
            // 
            // checkBoxOnlyMyJobs
            // 
            this.checkBoxOnlyMyJobs.AutoEllipsis = true;
            this.checkBoxOnlyMyJobs.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxOnlyMyJobs.Location = new System.Drawing.Point(313, 44);
            this.checkBoxOnlyMyJobs.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxOnlyMyJobs.Name = "checkBoxOnlyMyJobs";
            this.checkBoxOnlyMyJobs.Size = new System.Drawing.Size(220, 21);
            this.checkBoxOnlyMyJobs.TabIndex = 28;
            this.checkBoxOnlyMyJobs.Text = "Show Only My Jobs";
            this.checkBoxOnlyMyJobs.UseVisualStyleBackColor = false;
            this.checkBoxOnlyMyJobs.CheckedChanged += new System.EventHandler(this.checkBoxOnlyMyJobs_CheckedChanged);
            // 
            // labelGroupBy
            // 
            this.labelGroupBy.AutoEllipsis = true;
            this.labelGroupBy.BackColor = System.Drawing.SystemColors.Window;
            this.labelGroupBy.Location = new System.Drawing.Point(9, 44);
            this.labelGroupBy.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelGroupBy.Name = "labelGroupBy";
            this.labelGroupBy.Size = new System.Drawing.Size(105, 21);
            this.labelGroupBy.TabIndex = 29;
            this.labelGroupBy.Text = "GroupBy:";
            // 
            // enumComboBoxDateRange
            // 
            this.enumComboBoxDateRange.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxDateRange.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxDateRange.BackColor = System.Drawing.SystemColors.Window;
            this.enumComboBoxDateRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxDateRange.FormattingEnabled = true;
            this.enumComboBoxDateRange.Location = new System.Drawing.Point(721, 7);
            this.enumComboBoxDateRange.Margin = new System.Windows.Forms.Padding(4);
            this.enumComboBoxDateRange.Name = "enumComboBoxDateRange";
            this.enumComboBoxDateRange.Size = new System.Drawing.Size(148, 24);
            this.enumComboBoxDateRange.TabIndex = 31;
            this.enumComboBoxDateRange.SelectedIndexChanged += new System.EventHandler(this.enumComboBoxDateRange_SelectedIndexChanged);
            // 
            // enumComboBoxGroupBy
            // 
            this.enumComboBoxGroupBy.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxGroupBy.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxGroupBy.BackColor = System.Drawing.SystemColors.Window;
            this.enumComboBoxGroupBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxGroupBy.FormattingEnabled = true;
            this.enumComboBoxGroupBy.Location = new System.Drawing.Point(119, 42);
            this.enumComboBoxGroupBy.Margin = new System.Windows.Forms.Padding(4);
            this.enumComboBoxGroupBy.Name = "enumComboBoxGroupBy";
            this.enumComboBoxGroupBy.Size = new System.Drawing.Size(181, 24);
            this.enumComboBoxGroupBy.TabIndex = 32;
            this.enumComboBoxGroupBy.SelectedIndexChanged += new System.EventHandler(this.enumComboBoxGroupBy_SelectedIndexChanged);
            // 
            // enumComboBoxJobLevelType
            // 
            this.enumComboBoxJobLevelType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxJobLevelType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxJobLevelType.BackColor = System.Drawing.SystemColors.Window;
            this.enumComboBoxJobLevelType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxJobLevelType.FormattingEnabled = true;
            this.enumComboBoxJobLevelType.Location = new System.Drawing.Point(996, 7);
            this.enumComboBoxJobLevelType.Margin = new System.Windows.Forms.Padding(4);
            this.enumComboBoxJobLevelType.Name = "enumComboBoxJobLevelType";
            this.enumComboBoxJobLevelType.Size = new System.Drawing.Size(177, 24);
            this.enumComboBoxJobLevelType.TabIndex = 33;
            this.enumComboBoxJobLevelType.SelectedIndexChanged += new System.EventHandler(this.enumComboBoxJobLevelType_SelectedIndexChanged);
            // 
            // bitmapButtonSave
            // 
            this.bitmapButtonSave.BackColor = System.Drawing.SystemColors.Window;
            this.bitmapButtonSave.DisabledImage = "SaveIcon";
            this.bitmapButtonSave.Image = "SaveIcon";
            this.bitmapButtonSave.Location = new System.Drawing.Point(9, 74);
            this.bitmapButtonSave.Margin = new System.Windows.Forms.Padding(4);
            this.bitmapButtonSave.Name = "bitmapButtonSave";
            this.bitmapButtonSave.Size = new System.Drawing.Size(100, 28);
            this.bitmapButtonSave.TabIndex = 34;
            this.bitmapButtonSave.Text = "Save";
            this.bitmapButtonSave.UseVisualStyleBackColor = false;
            this.bitmapButtonSave.Click += new System.EventHandler(this.bitmapButtonSave_Click);
            // 
            // bitmapButtonDelete
            // 
            this.bitmapButtonDelete.BackColor = System.Drawing.SystemColors.Window;
            this.bitmapButtonDelete.DisabledImage = "DeleteIcon";
            this.bitmapButtonDelete.Image = "DeleteIcon";
            this.bitmapButtonDelete.Location = new System.Drawing.Point(119, 74);
            this.bitmapButtonDelete.Margin = new System.Windows.Forms.Padding(4);
            this.bitmapButtonDelete.Name = "bitmapButtonDelete";
            this.bitmapButtonDelete.Size = new System.Drawing.Size(100, 28);
            this.bitmapButtonDelete.TabIndex = 35;
            this.bitmapButtonDelete.Text = "Delete";
            this.bitmapButtonDelete.UseVisualStyleBackColor = false;
            this.bitmapButtonDelete.Click += new System.EventHandler(this.bitmapButtonDelete_Click);
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Controls.Add(this.bitmapButtonDelete);
            this.panel1.Controls.Add(this.bitmapButtonSave);
            this.panel1.Controls.Add(this.enumComboBoxJobLevelType);
            this.panel1.Controls.Add(this.enumComboBoxGroupBy);
            this.panel1.Controls.Add(this.enumComboBoxDateRange);
            this.panel1.Controls.Add(this.labelGroupBy);
            this.panel1.Controls.Add(this.checkBoxRecordWarnings);
            this.panel1.Controls.Add(this.checkBoxRecordErrors);
            this.panel1.Controls.Add(this.checkBoxOnlyMyJobs);
            this.panel1.Controls.Add(this.labelDateRange);
            this.panel1.Controls.Add(this.labelJobLevelType);
            this.panel1.Controls.Add(this.enumComboBoxJobType);
            this.panel1.Controls.Add(this.enumComboBoxStatus);
            this.panel1.Controls.Add(this.labelJobType);
            this.panel1.Controls.Add(this.labelStatus);
            this.panel1.Size = new System.Drawing.Size(1199, 101);
            this.panel1.TabIndex = 36;
            // 
            // JobFilterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "JobFilterControl";
            this.Size = new System.Drawing.Size(1199, 101);
            this.ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.CheckBox checkBoxRecordErrors;
        private System.Windows.Forms.CheckBox checkBoxRecordWarnings;
        private System.Windows.Forms.Label labelJobType;
        private WindowsControls.EnumComboBox enumComboBoxStatus;
        private WindowsControls.EnumComboBox enumComboBoxJobType;
        private System.Windows.Forms.Label labelJobLevelType;
        private System.Windows.Forms.Label labelDateRange;
        private System.Windows.Forms.CheckBox checkBoxOnlyMyJobs;
        private System.Windows.Forms.Label labelGroupBy;
        private WindowsControls.EnumComboBox enumComboBoxDateRange;
        private WindowsControls.EnumComboBox enumComboBoxGroupBy;
        private WindowsControls.EnumComboBox enumComboBoxJobLevelType;
        private WindowsControls.BitmapButton bitmapButtonSave;
        private WindowsControls.BitmapButton bitmapButtonDelete;
        private System.Windows.Forms.Panel panel1;
    }
}
