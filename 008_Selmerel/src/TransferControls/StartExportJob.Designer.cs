namespace Selmerel.TransferControls
{
    using Selmerel.Localization;
    using Selmerel.WindowsControls;
    using System;
    using System.Windows.Forms;

    partial class StartExportJob
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxSource = new System.Windows.Forms.GroupBox();
            this.labelDetailsSource = new System.Windows.Forms.Label();
            this.buttonDbInfoSource = new System.Windows.Forms.Button();
            this.tableInfoControl = new TableInfoControl();
            this.fileTextBoxAndButtonDelimitedSource = new FileTextBoxAndButton();
            this.fileTextBoxAndButtonExcelSource = new FileTextBoxAndButton();
            this.radioButtonExcelSource = new System.Windows.Forms.RadioButton();
            this.radioButtonDelimitedSource = new System.Windows.Forms.RadioButton();
            this.radioButtonDatabaseSource = new System.Windows.Forms.RadioButton();
            this.groupBoxDestination = new System.Windows.Forms.GroupBox();
            this.labelDetailsDest = new System.Windows.Forms.Label();
            this.buttonDbDest = new System.Windows.Forms.Button();
            this.fileTextBoxAndButtonDelimitedDest = new FileTextBoxAndButton();
            this.fileTextBoxAndButtonExcelDest = new FileTextBoxAndButton();
            this.radioButtonExcelDest = new System.Windows.Forms.RadioButton();
            this.radioButtonDelimitedDest = new System.Windows.Forms.RadioButton();
            this.radioButtonDbDestination = new System.Windows.Forms.RadioButton();
            this.groupBoxSource.SuspendLayout();
            this.groupBoxDestination.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxSource
            // 
            this.groupBoxSource.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxSource.Controls.Add(this.labelDetailsSource);
            this.groupBoxSource.Controls.Add(this.buttonDbInfoSource);
            this.groupBoxSource.Controls.Add(this.tableInfoControl);
            this.groupBoxSource.Controls.Add(this.fileTextBoxAndButtonDelimitedSource);
            this.groupBoxSource.Controls.Add(this.fileTextBoxAndButtonExcelSource);
            this.groupBoxSource.Controls.Add(this.radioButtonExcelSource);
            this.groupBoxSource.Controls.Add(this.radioButtonDelimitedSource);
            this.groupBoxSource.Controls.Add(this.radioButtonDatabaseSource);
            this.groupBoxSource.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxSource.Location = new System.Drawing.Point(0, 0);
            this.groupBoxSource.Name = "groupBoxSource";
            this.groupBoxSource.Size = new System.Drawing.Size(761, 228);
            this.groupBoxSource.TabIndex = 0;
            this.groupBoxSource.TabStop = false;
            this.groupBoxSource.Text = "Source Information";
            // 
            // labelDetailsSource
            // 
            this.labelDetailsSource.AutoSize = true;
            this.labelDetailsSource.BackColor = System.Drawing.SystemColors.Window;
            this.labelDetailsSource.Location = new System.Drawing.Point(184, 19);
            this.labelDetailsSource.Name = "labelDetailsSource";
            this.labelDetailsSource.Size = new System.Drawing.Size(16, 13);
            this.labelDetailsSource.TabIndex = 7;
            this.labelDetailsSource.Text = "...";
            // 
            // buttonDbInfoSource
            // 
            this.buttonDbInfoSource.BackColor = System.Drawing.SystemColors.Window;
            this.buttonDbInfoSource.Location = new System.Drawing.Point(149, 14);
            this.buttonDbInfoSource.Name = "buttonDbInfoSource";
            this.buttonDbInfoSource.Size = new System.Drawing.Size(33, 23);
            this.buttonDbInfoSource.TabIndex = 6;
            this.buttonDbInfoSource.Text = "...";
            this.buttonDbInfoSource.UseVisualStyleBackColor = false;
            this.buttonDbInfoSource.Click += new System.EventHandler(this.buttonDbInfoSource_Click);
            // 
            // tableInfoControl
            // 
            this.tableInfoControl.AllowSkinning = true;
            this.tableInfoControl.ApplyControlFormatting = false;
            this.tableInfoControl.AutoScroll = true;
            this.tableInfoControl.BackColor = System.Drawing.SystemColors.Window;
            this.tableInfoControl.CreateReplaceTableText = "Pick Table:";
            this.tableInfoControl.CurrentTableName = null;
            this.tableInfoControl.Location = new System.Drawing.Point(29, 44);
            this.tableInfoControl.Margin = new System.Windows.Forms.Padding(4);
            this.tableInfoControl.Name = "tableInfoControl";
            this.tableInfoControl.PickTableText = null;
            this.tableInfoControl.Size = new System.Drawing.Size(530, 45);
            this.tableInfoControl.TabIndex = 5;
            this.tableInfoControl.TableObjectTypes = Core.TableObjectTypes.Table;
            // 
            // fileTextBoxAndButtonDelimitedSource
            // 
            this.fileTextBoxAndButtonDelimitedSource.AllowFileEdit = true;
            this.fileTextBoxAndButtonDelimitedSource.AllowSkinning = true;
            this.fileTextBoxAndButtonDelimitedSource.ApplyControlFormatting = false;
            this.fileTextBoxAndButtonDelimitedSource.BackColor = System.Drawing.SystemColors.Window;
            this.fileTextBoxAndButtonDelimitedSource.DesignerContext = null;
            this.fileTextBoxAndButtonDelimitedSource.DirectoryDefaultTag = "GeneralDirectory";
            this.fileTextBoxAndButtonDelimitedSource.FileContext = null;
            this.fileTextBoxAndButtonDelimitedSource.FilePathLabelText = "File Path:";
            this.fileTextBoxAndButtonDelimitedSource.FileTypes = ((Core.FileTypes)((Core.FileTypes.Csv | Core.FileTypes.Txt)));
            this.fileTextBoxAndButtonDelimitedSource.FileUsage = Core.FileUsage.Write;
            this.fileTextBoxAndButtonDelimitedSource.IsDirectory = false;
            this.fileTextBoxAndButtonDelimitedSource.Location = new System.Drawing.Point(45, 123);
            this.fileTextBoxAndButtonDelimitedSource.Margin = new System.Windows.Forms.Padding(4);
            this.fileTextBoxAndButtonDelimitedSource.Name = "fileTextBoxAndButtonDelimitedSource";
            this.fileTextBoxAndButtonDelimitedSource.RemoveLeftMargin = false;
            this.fileTextBoxAndButtonDelimitedSource.Size = new System.Drawing.Size(536, 37);
            this.fileTextBoxAndButtonDelimitedSource.TabIndex = 4;
            // 
            // fileTextBoxAndButtonExcelSource
            // 
            this.fileTextBoxAndButtonExcelSource.AllowFileEdit = true;
            this.fileTextBoxAndButtonExcelSource.AllowSkinning = true;
            this.fileTextBoxAndButtonExcelSource.ApplyControlFormatting = false;
            this.fileTextBoxAndButtonExcelSource.BackColor = System.Drawing.SystemColors.Window;
            this.fileTextBoxAndButtonExcelSource.DesignerContext = null;
            this.fileTextBoxAndButtonExcelSource.DirectoryDefaultTag = "GeneralDirectory";
            this.fileTextBoxAndButtonExcelSource.FileContext = null;
            this.fileTextBoxAndButtonExcelSource.FilePathLabelText = "File Path:";
            this.fileTextBoxAndButtonExcelSource.FileTypes = ((Core.FileTypes)((Core.FileTypes.Xlsx | Core.FileTypes.Xls)));
            this.fileTextBoxAndButtonExcelSource.FileUsage = Core.FileUsage.Write;
            this.fileTextBoxAndButtonExcelSource.IsDirectory = false;
            this.fileTextBoxAndButtonExcelSource.Location = new System.Drawing.Point(45, 184);
            this.fileTextBoxAndButtonExcelSource.Margin = new System.Windows.Forms.Padding(4);
            this.fileTextBoxAndButtonExcelSource.Name = "fileTextBoxAndButtonExcelSource";
            this.fileTextBoxAndButtonExcelSource.RemoveLeftMargin = false;
            this.fileTextBoxAndButtonExcelSource.Size = new System.Drawing.Size(536, 37);
            this.fileTextBoxAndButtonExcelSource.TabIndex = 3;
            // 
            // radioButtonExcelSource
            // 
            this.radioButtonExcelSource.AutoEllipsis = true;
            this.radioButtonExcelSource.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonExcelSource.Location = new System.Drawing.Point(15, 156);
            this.radioButtonExcelSource.Name = "radioButtonExcelSource";
            this.radioButtonExcelSource.Size = new System.Drawing.Size(167, 21);
            this.radioButtonExcelSource.TabIndex = 2;
            this.radioButtonExcelSource.TabStop = true;
            this.radioButtonExcelSource.Text = "Excel File Source ";
            this.radioButtonExcelSource.UseVisualStyleBackColor = false;
            this.radioButtonExcelSource.CheckedChanged += new System.EventHandler(this.radioButtonExcelSource_CheckedChanged);
            // 
            // radioButtonDelimitedSource
            // 
            this.radioButtonDelimitedSource.AutoEllipsis = true;
            this.radioButtonDelimitedSource.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonDelimitedSource.Location = new System.Drawing.Point(15, 91);
            this.radioButtonDelimitedSource.Name = "radioButtonDelimitedSource";
            this.radioButtonDelimitedSource.Size = new System.Drawing.Size(167, 21);
            this.radioButtonDelimitedSource.TabIndex = 1;
            this.radioButtonDelimitedSource.TabStop = true;
            this.radioButtonDelimitedSource.Text = "Delimited File Source";
            this.radioButtonDelimitedSource.UseVisualStyleBackColor = false;
            this.radioButtonDelimitedSource.CheckedChanged += new System.EventHandler(this.radioButtonDelimitedSource_CheckedChanged);
            // 
            // radioButtonDatabaseSource
            // 
            this.radioButtonDatabaseSource.AutoEllipsis = true;
            this.radioButtonDatabaseSource.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonDatabaseSource.Location = new System.Drawing.Point(15, 16);
            this.radioButtonDatabaseSource.Name = "radioButtonDatabaseSource";
            this.radioButtonDatabaseSource.Size = new System.Drawing.Size(130, 21);
            this.radioButtonDatabaseSource.TabIndex = 0;
            this.radioButtonDatabaseSource.TabStop = true;
            this.radioButtonDatabaseSource.Text = "Database Source";
            this.radioButtonDatabaseSource.UseVisualStyleBackColor = false;
            this.radioButtonDatabaseSource.CheckedChanged += new System.EventHandler(this.radioButtonDatabaseSource_CheckedChanged);
            // 
            // groupBoxDestination
            // 
            this.groupBoxDestination.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxDestination.Controls.Add(this.labelDetailsDest);
            this.groupBoxDestination.Controls.Add(this.buttonDbDest);
            this.groupBoxDestination.Controls.Add(this.fileTextBoxAndButtonDelimitedDest);
            this.groupBoxDestination.Controls.Add(this.fileTextBoxAndButtonExcelDest);
            this.groupBoxDestination.Controls.Add(this.radioButtonExcelDest);
            this.groupBoxDestination.Controls.Add(this.radioButtonDelimitedDest);
            this.groupBoxDestination.Controls.Add(this.radioButtonDbDestination);
            this.groupBoxDestination.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxDestination.Location = new System.Drawing.Point(0, 228);
            this.groupBoxDestination.Name = "groupBoxDestination";
            this.groupBoxDestination.Size = new System.Drawing.Size(761, 179);
            this.groupBoxDestination.TabIndex = 1;
            this.groupBoxDestination.TabStop = false;
            this.groupBoxDestination.Text = "Destination Information";
            // 
            // labelDetailsDest
            // 
            this.labelDetailsDest.AutoSize = true;
            this.labelDetailsDest.BackColor = System.Drawing.SystemColors.Window;
            this.labelDetailsDest.Location = new System.Drawing.Point(184, 28);
            this.labelDetailsDest.Name = "labelDetailsDest";
            this.labelDetailsDest.Size = new System.Drawing.Size(16, 13);
            this.labelDetailsDest.TabIndex = 11;
            this.labelDetailsDest.Text = "...";
            // 
            // buttonDbDest
            // 
            this.buttonDbDest.BackColor = System.Drawing.SystemColors.Window;
            this.buttonDbDest.Location = new System.Drawing.Point(149, 23);
            this.buttonDbDest.Name = "buttonDbDest";
            this.buttonDbDest.Size = new System.Drawing.Size(33, 23);
            this.buttonDbDest.TabIndex = 10;
            this.buttonDbDest.Text = "...";
            this.buttonDbDest.UseVisualStyleBackColor = false;
            this.buttonDbDest.Click += new System.EventHandler(this.buttonDbDest_Click);
            // 
            // fileTextBoxAndButtonDelimitedDest
            // 
            this.fileTextBoxAndButtonDelimitedDest.AllowFileEdit = true;
            this.fileTextBoxAndButtonDelimitedDest.AllowSkinning = true;
            this.fileTextBoxAndButtonDelimitedDest.ApplyControlFormatting = false;
            this.fileTextBoxAndButtonDelimitedDest.BackColor = System.Drawing.SystemColors.Window;
            this.fileTextBoxAndButtonDelimitedDest.DesignerContext = null;
            this.fileTextBoxAndButtonDelimitedDest.DirectoryDefaultTag = "GeneralDirectory";
            this.fileTextBoxAndButtonDelimitedDest.FileContext = null;
            this.fileTextBoxAndButtonDelimitedDest.FilePathLabelText = "Directory:";
            this.fileTextBoxAndButtonDelimitedDest.FileTypes = Core.FileTypes.Txt;
            this.fileTextBoxAndButtonDelimitedDest.FileUsage = Core.FileUsage.Write;
            this.fileTextBoxAndButtonDelimitedDest.IsDirectory = true;
            this.fileTextBoxAndButtonDelimitedDest.Location = new System.Drawing.Point(45, 72);
            this.fileTextBoxAndButtonDelimitedDest.Margin = new System.Windows.Forms.Padding(4);
            this.fileTextBoxAndButtonDelimitedDest.Name = "fileTextBoxAndButtonDelimitedDest";
            this.fileTextBoxAndButtonDelimitedDest.RemoveLeftMargin = false;
            this.fileTextBoxAndButtonDelimitedDest.Size = new System.Drawing.Size(536, 41);
            this.fileTextBoxAndButtonDelimitedDest.TabIndex = 9;
            // 
            // fileTextBoxAndButtonExcelDest
            // 
            this.fileTextBoxAndButtonExcelDest.AllowFileEdit = true;
            this.fileTextBoxAndButtonExcelDest.AllowSkinning = true;
            this.fileTextBoxAndButtonExcelDest.ApplyControlFormatting = false;
            this.fileTextBoxAndButtonExcelDest.BackColor = System.Drawing.SystemColors.Window;
            this.fileTextBoxAndButtonExcelDest.DesignerContext = null;
            this.fileTextBoxAndButtonExcelDest.DirectoryDefaultTag = "GeneralDirectory";
            this.fileTextBoxAndButtonExcelDest.FileContext = null;
            this.fileTextBoxAndButtonExcelDest.FilePathLabelText = "Directory:";
            this.fileTextBoxAndButtonExcelDest.FileTypes = Core.FileTypes.Txt;
            this.fileTextBoxAndButtonExcelDest.FileUsage = Core.FileUsage.Write;
            this.fileTextBoxAndButtonExcelDest.IsDirectory = true;
            this.fileTextBoxAndButtonExcelDest.Location = new System.Drawing.Point(45, 134);
            this.fileTextBoxAndButtonExcelDest.Margin = new System.Windows.Forms.Padding(4);
            this.fileTextBoxAndButtonExcelDest.Name = "fileTextBoxAndButtonExcelDest";
            this.fileTextBoxAndButtonExcelDest.RemoveLeftMargin = false;
            this.fileTextBoxAndButtonExcelDest.Size = new System.Drawing.Size(536, 37);
            this.fileTextBoxAndButtonExcelDest.TabIndex = 8;
            // 
            // radioButtonExcelDest
            // 
            this.radioButtonExcelDest.AutoEllipsis = true;
            this.radioButtonExcelDest.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonExcelDest.Location = new System.Drawing.Point(15, 110);
            this.radioButtonExcelDest.Name = "radioButtonExcelDest";
            this.radioButtonExcelDest.Size = new System.Drawing.Size(167, 21);
            this.radioButtonExcelDest.TabIndex = 7;
            this.radioButtonExcelDest.TabStop = true;
            this.radioButtonExcelDest.Text = "Excel File Destination";
            this.radioButtonExcelDest.UseVisualStyleBackColor = false;
            this.radioButtonExcelDest.CheckedChanged += new System.EventHandler(this.radioButtonExcelDest_CheckedChanged);
            // 
            // radioButtonDelimitedDest
            // 
            this.radioButtonDelimitedDest.AutoEllipsis = true;
            this.radioButtonDelimitedDest.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonDelimitedDest.Location = new System.Drawing.Point(15, 49);
            this.radioButtonDelimitedDest.Name = "radioButtonDelimitedDest";
            this.radioButtonDelimitedDest.Size = new System.Drawing.Size(188, 21);
            this.radioButtonDelimitedDest.TabIndex = 6;
            this.radioButtonDelimitedDest.TabStop = true;
            this.radioButtonDelimitedDest.Text = "Delimited File Destination";
            this.radioButtonDelimitedDest.UseVisualStyleBackColor = false;
            this.radioButtonDelimitedDest.CheckedChanged += new System.EventHandler(this.radioButtonDelimitedDest_CheckedChanged);
            // 
            // radioButtonDbDestination
            // 
            this.radioButtonDbDestination.AutoEllipsis = true;
            this.radioButtonDbDestination.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonDbDestination.Location = new System.Drawing.Point(15, 26);
            this.radioButtonDbDestination.Name = "radioButtonDbDestination";
            this.radioButtonDbDestination.Size = new System.Drawing.Size(130, 21);
            this.radioButtonDbDestination.TabIndex = 5;
            this.radioButtonDbDestination.TabStop = true;
            this.radioButtonDbDestination.Text = "Database Destination";
            this.radioButtonDbDestination.UseVisualStyleBackColor = false;
            this.radioButtonDbDestination.CheckedChanged += new System.EventHandler(this.radioButtonDbDestination_CheckedChanged);
            // 
            // StartExportJob
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.groupBoxDestination);
            this.Controls.Add(this.groupBoxSource);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "StartExportJob";
            this.Size = new System.Drawing.Size(761, 490);
            this.groupBoxSource.ResumeLayout(false);
            this.groupBoxSource.PerformLayout();
            this.groupBoxDestination.ResumeLayout(false);
            this.groupBoxDestination.PerformLayout();
            this.ResumeLayout(false);

        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            
            this.groupBoxSource.Text = Selmerel.Localization.Localizable.Controls.StartExportJob_groupBoxSource_Text;
            this.buttonDbInfoSource.Text = Selmerel.Localization.Localizable.Controls.StartExportJob_buttonDbInfoSource_Text;
            this.tableInfoControl.CreateReplaceTableText = Selmerel.Localization.Localizable.Controls.StartExportJob_tableInfoControl_CreateReplaceTableText;
            this.fileTextBoxAndButtonDelimitedSource.DirectoryDefaultTag = Selmerel.Localization.Localizable.Controls.StartExportJob_fileTextBoxAndButtonDelimitedSource_DirectoryDefaultTag;
            this.fileTextBoxAndButtonDelimitedSource.FilePathLabelText = Selmerel.Localization.Localizable.Controls.StartExportJob_fileTextBoxAndButtonDelimitedSource_FilePathLabelText;
            this.fileTextBoxAndButtonExcelSource.DirectoryDefaultTag = Selmerel.Localization.Localizable.Controls.StartExportJob_fileTextBoxAndButtonExcelSource_DirectoryDefaultTag;
            this.fileTextBoxAndButtonExcelSource.FilePathLabelText = Selmerel.Localization.Localizable.Controls.StartExportJob_fileTextBoxAndButtonExcelSource_FilePathLabelText;
            this.radioButtonExcelSource.Text = Selmerel.Localization.Localizable.Controls.StartExportJob_radioButtonExcelSource_Text;
            this.radioButtonDelimitedSource.Text = Selmerel.Localization.Localizable.Controls.StartExportJob_radioButtonDelimitedSource_Text;
            this.radioButtonDatabaseSource.Text = Selmerel.Localization.Localizable.Controls.StartExportJob_radioButtonDatabaseSource_Text;
            this.groupBoxDestination.Text = Selmerel.Localization.Localizable.Controls.StartExportJob_groupBoxDestination_Text;
            this.buttonDbDest.Text = Selmerel.Localization.Localizable.Controls.StartExportJob_buttonDbDest_Text;
            this.fileTextBoxAndButtonDelimitedDest.DirectoryDefaultTag = Selmerel.Localization.Localizable.Controls.StartExportJob_fileTextBoxAndButtonDelimitedDest_DirectoryDefaultTag;
            this.fileTextBoxAndButtonDelimitedDest.FilePathLabelText = Selmerel.Localization.Localizable.Controls.StartExportJob_fileTextBoxAndButtonDelimitedDest_FilePathLabelText;
            this.fileTextBoxAndButtonExcelDest.DirectoryDefaultTag = Selmerel.Localization.Localizable.Controls.StartExportJob_fileTextBoxAndButtonExcelDest_DirectoryDefaultTag;
            this.fileTextBoxAndButtonExcelDest.FilePathLabelText = Selmerel.Localization.Localizable.Controls.StartExportJob_fileTextBoxAndButtonExcelDest_FilePathLabelText;
            this.radioButtonExcelDest.Text = Selmerel.Localization.Localizable.Controls.StartExportJob_radioButtonExcelDest_Text;
            this.radioButtonDelimitedDest.Text = Selmerel.Localization.Localizable.Controls.StartExportJob_radioButtonDelimitedDest_Text;
            this.radioButtonDbDestination.Text = Selmerel.Localization.Localizable.Controls.StartExportJob_radioButtonDbDestination_Text;
        }

        #endregion

        private GroupBox groupBoxSource;
        private GroupBox groupBoxDestination;
        private Button buttonDbInfoSource;
        private TableInfoControl tableInfoControl;
        private FileTextBoxAndButton fileTextBoxAndButtonDelimitedSource;
        private FileTextBoxAndButton fileTextBoxAndButtonExcelSource;
        private RadioButton radioButtonExcelSource;
        private RadioButton radioButtonDelimitedSource;
        private RadioButton radioButtonDatabaseSource;
        private Button buttonDbDest;
        private FileTextBoxAndButton fileTextBoxAndButtonDelimitedDest;
        private FileTextBoxAndButton fileTextBoxAndButtonExcelDest;
        private RadioButton radioButtonExcelDest;
        private RadioButton radioButtonDelimitedDest;
        private RadioButton radioButtonDbDestination;
        private Label labelDetailsSource;
        private Label labelDetailsDest;
    }
}
