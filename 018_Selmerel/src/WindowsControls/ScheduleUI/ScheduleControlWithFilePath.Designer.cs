namespace Selmerel.WindowsControls.ScheduleUI
{
    partial class ScheduleControlWithFilePath
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.tableName = new System.Windows.Forms.TableLayoutPanel();
            this.checkBoxPushdown = new System.Windows.Forms.CheckBox();
            this.labelStartItem = new System.Windows.Forms.Label();
            this.labelDataflow = new System.Windows.Forms.Label();
            this.comboBoxStartItem = new System.Windows.Forms.ComboBox();
            this.labelName = new System.Windows.Forms.Label();
            this.labelServer = new System.Windows.Forms.Label();
            this.labelScheduleType = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBoxScheduleType = new System.Windows.Forms.GroupBox();
            this.PanelDeployment = new System.Windows.Forms.Panel();
            this.deploymentSelectionControl1 = new DeploymentSelectionControl();
            this.panelFile = new System.Windows.Forms.Panel();
            this.fileTextBoxFileLocation = new FilePathTextBoxAndButtonWithCloudControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelCacheOrNot = new System.Windows.Forms.Label();
            this.radioButtonFile = new System.Windows.Forms.RadioButton();
            this.radioButtonDeployment = new System.Windows.Forms.RadioButton();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.scheduleControlWithFrequency1 = new ScheduleControlWithFrequency();
            this.scheduleControlRealTime1 = new ScheduleControlRealTime();
            this.labelFrequency = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.checkBoxIsActive = new System.Windows.Forms.CheckBox();
            this.checkBoxRunOnSameServer = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBoxSkipIfRunning = new System.Windows.Forms.CheckBox();
            this.tableName.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBoxScheduleType.SuspendLayout();
            this.PanelDeployment.SuspendLayout();
            this.panelFile.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableName
            // 
            this.tableName.AutoSize = true;
            this.tableName.BackColor = System.Drawing.SystemColors.Window;
            this.tableName.ColumnCount = 2;
            this.tableName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 171F));
            this.tableName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableName.Controls.Add(this.checkBoxPushdown, 1, 5);
            this.tableName.Controls.Add(this.labelStartItem, 0, 3);
            this.tableName.Controls.Add(this.labelDataflow, 0, 5);
            this.tableName.Controls.Add(this.comboBoxStartItem, 1, 3);
            this.tableName.Controls.Add(this.labelName, 0, 1);
            this.tableName.Controls.Add(this.labelServer, 0, 4);
            this.tableName.Controls.Add(this.labelScheduleType, 0, 2);
            this.tableName.Controls.Add(this.panel2, 1, 2);
            this.tableName.Controls.Add(this.textBoxName, 1, 1);
            this.tableName.Controls.Add(this.scheduleControlWithFrequency1, 1, 7);
            this.tableName.Controls.Add(this.scheduleControlRealTime1, 1, 8);
            this.tableName.Controls.Add(this.labelFrequency, 0, 7);
            this.tableName.Controls.Add(this.tableLayoutPanel1, 1, 0);
            this.tableName.Controls.Add(this.checkBoxRunOnSameServer, 1, 4);
            this.tableName.Controls.Add(this.label6, 0, 6);
            this.tableName.Controls.Add(this.checkBoxSkipIfRunning, 1, 6);
            this.tableName.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableName.Location = new System.Drawing.Point(0, 0);
            this.tableName.Margin = new System.Windows.Forms.Padding(4);
            this.tableName.Name = "tableName";
            this.tableName.Padding = new System.Windows.Forms.Padding(4);
            this.tableName.RowCount = 9;
            this.tableName.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableName.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableName.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableName.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableName.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableName.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableName.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableName.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableName.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableName.Size = new System.Drawing.Size(1129, 1401);
            this.tableName.TabIndex = 0;
            // 
            // checkBoxPushdown
            // 
            this.checkBoxPushdown.AutoSize = true;
            this.checkBoxPushdown.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxPushdown.Location = new System.Drawing.Point(179, 385);
            this.checkBoxPushdown.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxPushdown.Name = "checkBoxPushdown";
            this.checkBoxPushdown.Padding = new System.Windows.Forms.Padding(5, 5, 0, 0);
            this.checkBoxPushdown.Size = new System.Drawing.Size(184, 26);
            this.checkBoxPushdown.TabIndex = 10;
            this.checkBoxPushdown.Text = "Run in Pushdown Mode";
            this.checkBoxPushdown.UseVisualStyleBackColor = false;
            // 
            // labelStartItem
            // 
            this.labelStartItem.AutoEllipsis = true;
            this.labelStartItem.BackColor = System.Drawing.SystemColors.Window;
            this.labelStartItem.Location = new System.Drawing.Point(8, 315);
            this.labelStartItem.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelStartItem.Name = "labelStartItem";
            this.labelStartItem.Padding = new System.Windows.Forms.Padding(0, 7, 0, 0);
            this.labelStartItem.Size = new System.Drawing.Size(151, 25);
            this.labelStartItem.TabIndex = 5;
            this.labelStartItem.Text = "Start Item:";
            // 
            // labelDataflow
            // 
            this.labelDataflow.AutoEllipsis = true;
            this.labelDataflow.BackColor = System.Drawing.SystemColors.Window;
            this.labelDataflow.Location = new System.Drawing.Point(8, 381);
            this.labelDataflow.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelDataflow.Name = "labelDataflow";
            this.labelDataflow.Padding = new System.Windows.Forms.Padding(0, 7, 0, 0);
            this.labelDataflow.Size = new System.Drawing.Size(151, 25);
            this.labelDataflow.TabIndex = 9;
            this.labelDataflow.Text = "Dataflow:";
            // 
            // comboBoxStartItem
            // 
            this.comboBoxStartItem.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxStartItem.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStartItem.FormattingEnabled = true;
            this.comboBoxStartItem.Location = new System.Drawing.Point(179, 319);
            this.comboBoxStartItem.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxStartItem.Name = "comboBoxStartItem";
            this.comboBoxStartItem.Size = new System.Drawing.Size(265, 24);
            this.comboBoxStartItem.TabIndex = 6;
            // 
            // labelName
            // 
            this.labelName.AutoEllipsis = true;
            this.labelName.BackColor = System.Drawing.SystemColors.Window;
            this.labelName.Location = new System.Drawing.Point(8, 37);
            this.labelName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelName.Name = "labelName";
            this.labelName.Padding = new System.Windows.Forms.Padding(0, 7, 0, 0);
            this.labelName.Size = new System.Drawing.Size(151, 25);
            this.labelName.TabIndex = 2;
            this.labelName.Text = "Name:";
            // 
            // labelServer
            // 
            this.labelServer.AutoEllipsis = true;
            this.labelServer.BackColor = System.Drawing.SystemColors.Window;
            this.labelServer.Location = new System.Drawing.Point(8, 347);
            this.labelServer.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelServer.Name = "labelServer";
            this.labelServer.Padding = new System.Windows.Forms.Padding(0, 7, 0, 0);
            this.labelServer.Size = new System.Drawing.Size(151, 25);
            this.labelServer.TabIndex = 7;
            this.labelServer.Text = "Server:";
            // 
            // labelScheduleType
            // 
            this.labelScheduleType.AutoEllipsis = true;
            this.labelScheduleType.BackColor = System.Drawing.SystemColors.Window;
            this.labelScheduleType.Location = new System.Drawing.Point(8, 67);
            this.labelScheduleType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelScheduleType.Name = "labelScheduleType";
            this.labelScheduleType.Padding = new System.Windows.Forms.Padding(0, 7, 0, 0);
            this.labelScheduleType.Size = new System.Drawing.Size(151, 25);
            this.labelScheduleType.TabIndex = 4;
            this.labelScheduleType.Text = "Schedule Type:";
            // 
            // panel2
            // 
            this.panel2.AutoSize = true;
            this.panel2.BackColor = System.Drawing.SystemColors.Window;
            this.panel2.Controls.Add(this.groupBoxScheduleType);
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(179, 71);
            this.panel2.Margin = new System.Windows.Forms.Padding(4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(942, 240);
            this.panel2.TabIndex = 4;
            // 
            // groupBoxScheduleType
            // 
            this.groupBoxScheduleType.AutoSize = true;
            this.groupBoxScheduleType.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxScheduleType.Controls.Add(this.PanelDeployment);
            this.groupBoxScheduleType.Controls.Add(this.panelFile);
            this.groupBoxScheduleType.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxScheduleType.Location = new System.Drawing.Point(0, 31);
            this.groupBoxScheduleType.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxScheduleType.Name = "groupBoxScheduleType";
            this.groupBoxScheduleType.Padding = new System.Windows.Forms.Padding(8, 4, 8, 4);
            this.groupBoxScheduleType.Size = new System.Drawing.Size(942, 209);
            this.groupBoxScheduleType.TabIndex = 1;
            this.groupBoxScheduleType.TabStop = false;
            // 
            // PanelDeployment
            // 
            this.PanelDeployment.Controls.Add(this.deploymentSelectionControl1);
            this.PanelDeployment.Dock = System.Windows.Forms.DockStyle.Top;
            this.PanelDeployment.Location = new System.Drawing.Point(8, 105);
            this.PanelDeployment.Name = "PanelDeployment";
            this.PanelDeployment.Size = new System.Drawing.Size(926, 100);
            this.PanelDeployment.TabIndex = 2;
            this.PanelDeployment.Visible = false;
            // 
            // deploymentSelectionControl1
            // 
            this.deploymentSelectionControl1.AllowSkinning = true;
            this.deploymentSelectionControl1.ApplyControlFormatting = false;
            this.deploymentSelectionControl1.AutoScroll = true;
            this.deploymentSelectionControl1.BackColor = System.Drawing.Color.White;
            this.deploymentSelectionControl1.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            this.deploymentSelectionControl1.Location = new System.Drawing.Point(5, 5);
            this.deploymentSelectionControl1.Margin = new System.Windows.Forms.Padding(5);
            this.deploymentSelectionControl1.Name = "deploymentSelectionControl1";
            this.deploymentSelectionControl1.ScheduleItem = null;
            this.deploymentSelectionControl1.Size = new System.Drawing.Size(675, 90);
            this.deploymentSelectionControl1.TabIndex = 1;
            // 
            // panelFile
            // 
            this.panelFile.BackColor = System.Drawing.SystemColors.Window;
            this.panelFile.Controls.Add(this.fileTextBoxFileLocation);
            this.panelFile.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelFile.Location = new System.Drawing.Point(8, 19);
            this.panelFile.Margin = new System.Windows.Forms.Padding(4);
            this.panelFile.Name = "panelFile";
            this.panelFile.Padding = new System.Windows.Forms.Padding(11, 10, 11, 10);
            this.panelFile.Size = new System.Drawing.Size(926, 86);
            this.panelFile.TabIndex = 0;
            // 
            // fileTextBoxFileLocation
            // 
            this.fileTextBoxFileLocation.AllowFileEdit = true;
            this.fileTextBoxFileLocation.AllowSkinning = true;
            this.fileTextBoxFileLocation.ApplyControlFormatting = false;
            this.fileTextBoxFileLocation.BackColor = System.Drawing.Color.White;
            this.fileTextBoxFileLocation.Description = "File Location";
            this.fileTextBoxFileLocation.DesignerContext = null;
            this.fileTextBoxFileLocation.DirectoryDefaultTag = "GeneralDirectory";
            this.fileTextBoxFileLocation.FileContext = null;
            this.fileTextBoxFileLocation.FilePathLabelText = "File Path:";
            this.fileTextBoxFileLocation.FileUsage = default(Selmerel.Core.FileUsage);
            this.fileTextBoxFileLocation.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            this.fileTextBoxFileLocation.IsDirectory = false;
            this.fileTextBoxFileLocation.Location = new System.Drawing.Point(3, 2);
            this.fileTextBoxFileLocation.Margin = new System.Windows.Forms.Padding(0);
            this.fileTextBoxFileLocation.Name = "fileTextBoxFileLocation";
            this.fileTextBoxFileLocation.Size = new System.Drawing.Size(776, 79);
            this.fileTextBoxFileLocation.SuspendFocusBasedNotification = false;
            this.fileTextBoxFileLocation.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Controls.Add(this.labelCacheOrNot);
            this.panel1.Controls.Add(this.radioButtonFile);
            this.panel1.Controls.Add(this.radioButtonDeployment);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(942, 31);
            this.panel1.TabIndex = 0;
            // 
            // labelCacheOrNot
            // 
            this.labelCacheOrNot.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelCacheOrNot.AutoSize = true;
            this.labelCacheOrNot.Location = new System.Drawing.Point(5, 5);
            this.labelCacheOrNot.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelCacheOrNot.Name = "labelCacheOrNot";
            this.labelCacheOrNot.Size = new System.Drawing.Size(131, 17);
            this.labelCacheOrNot.TabIndex = 18;
            this.labelCacheOrNot.Text = "Virtual Entity Cache";
            // 
            // radioButtonFile
            // 
            this.radioButtonFile.AutoEllipsis = true;
            this.radioButtonFile.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonFile.Location = new System.Drawing.Point(144, 4);
            this.radioButtonFile.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonFile.Name = "radioButtonFile";
            this.radioButtonFile.Size = new System.Drawing.Size(96, 21);
            this.radioButtonFile.TabIndex = 0;
            this.radioButtonFile.TabStop = true;
            this.radioButtonFile.Text = "File";
            this.radioButtonFile.UseVisualStyleBackColor = false;
            // 
            // radioButtonDeployment
            // 
            this.radioButtonDeployment.AutoSize = true;
            this.radioButtonDeployment.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonDeployment.Location = new System.Drawing.Point(243, 4);
            this.radioButtonDeployment.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonDeployment.Name = "radioButtonDeployment";
            this.radioButtonDeployment.Size = new System.Drawing.Size(104, 21);
            this.radioButtonDeployment.TabIndex = 1;
            this.radioButtonDeployment.TabStop = true;
            this.radioButtonDeployment.Text = "Deployment";
            this.radioButtonDeployment.UseVisualStyleBackColor = false;
            // 
            // textBoxName
            // 
            this.textBoxName.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxName.Location = new System.Drawing.Point(179, 41);
            this.textBoxName.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(555, 22);
            this.textBoxName.TabIndex = 3;
            // 
            // scheduleControlWithFrequency1
            // 
            this.scheduleControlWithFrequency1.AllowSkinning = true;
            this.scheduleControlWithFrequency1.ApplyControlFormatting = false;
            this.scheduleControlWithFrequency1.AutoScroll = true;
            this.scheduleControlWithFrequency1.BackColor = System.Drawing.Color.White;
            this.scheduleControlWithFrequency1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scheduleControlWithFrequency1.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            this.scheduleControlWithFrequency1.IsShowingTransfer = false;
            this.scheduleControlWithFrequency1.Location = new System.Drawing.Point(175, 449);
            this.scheduleControlWithFrequency1.Margin = new System.Windows.Forms.Padding(0);
            this.scheduleControlWithFrequency1.Name = "scheduleControlWithFrequency1";
            this.scheduleControlWithFrequency1.Size = new System.Drawing.Size(950, 457);
            this.scheduleControlWithFrequency1.TabIndex = 11;
            // 
            // scheduleControlRealTime1
            // 
            this.scheduleControlRealTime1.AllowSkinning = true;
            this.scheduleControlRealTime1.ApplyControlFormatting = false;
            this.scheduleControlRealTime1.AutoScroll = true;
            this.scheduleControlRealTime1.BackColor = System.Drawing.Color.White;
            this.scheduleControlRealTime1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scheduleControlRealTime1.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            this.scheduleControlRealTime1.Location = new System.Drawing.Point(180, 911);
            this.scheduleControlRealTime1.Margin = new System.Windows.Forms.Padding(5);
            this.scheduleControlRealTime1.Name = "scheduleControlRealTime1";
            this.scheduleControlRealTime1.Size = new System.Drawing.Size(940, 481);
            this.scheduleControlRealTime1.TabIndex = 12;
            this.scheduleControlRealTime1.Visible = false;
            // 
            // labelFrequency
            // 
            this.labelFrequency.AutoEllipsis = true;
            this.labelFrequency.BackColor = System.Drawing.SystemColors.Window;
            this.labelFrequency.Location = new System.Drawing.Point(8, 449);
            this.labelFrequency.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelFrequency.Name = "labelFrequency";
            this.labelFrequency.Padding = new System.Windows.Forms.Padding(0, 7, 0, 0);
            this.labelFrequency.Size = new System.Drawing.Size(151, 25);
            this.labelFrequency.TabIndex = 13;
            this.labelFrequency.Text = "Frequency:";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this.tableLayoutPanel1.Controls.Add(this.checkBoxIsActive, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(175, 4);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(561, 33);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // checkBoxIsActive
            // 
            this.checkBoxIsActive.AutoEllipsis = true;
            this.checkBoxIsActive.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxIsActive.Location = new System.Drawing.Point(4, 4);
            this.checkBoxIsActive.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIsActive.Name = "checkBoxIsActive";
            this.checkBoxIsActive.Padding = new System.Windows.Forms.Padding(5, 5, 0, 0);
            this.checkBoxIsActive.Size = new System.Drawing.Size(160, 25);
            this.checkBoxIsActive.TabIndex = 16;
            this.checkBoxIsActive.Text = "Is Active";
            this.checkBoxIsActive.UseVisualStyleBackColor = false;
            // 
            // checkBoxRunOnSameServer
            // 
            this.checkBoxRunOnSameServer.AutoSize = true;
            this.checkBoxRunOnSameServer.Location = new System.Drawing.Point(179, 351);
            this.checkBoxRunOnSameServer.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxRunOnSameServer.Name = "checkBoxRunOnSameServer";
            this.checkBoxRunOnSameServer.Padding = new System.Windows.Forms.Padding(5, 5, 0, 0);
            this.checkBoxRunOnSameServer.Size = new System.Drawing.Size(304, 26);
            this.checkBoxRunOnSameServer.TabIndex = 8;
            this.checkBoxRunOnSameServer.Text = "Run this and its child Jobs on same Server";
            this.checkBoxRunOnSameServer.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.SystemColors.Window;
            this.label6.Location = new System.Drawing.Point(8, 415);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Padding = new System.Windows.Forms.Padding(0, 7, 0, 0);
            this.label6.Size = new System.Drawing.Size(31, 24);
            this.label6.TabIndex = 15;
            this.label6.Text = "Job";
            // 
            // checkBoxSkipIfRunning
            // 
            this.checkBoxSkipIfRunning.AutoSize = true;
            this.checkBoxSkipIfRunning.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxSkipIfRunning.Location = new System.Drawing.Point(179, 419);
            this.checkBoxSkipIfRunning.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxSkipIfRunning.Name = "checkBoxSkipIfRunning";
            this.checkBoxSkipIfRunning.Padding = new System.Windows.Forms.Padding(5, 5, 0, 0);
            this.checkBoxSkipIfRunning.Size = new System.Drawing.Size(313, 26);
            this.checkBoxSkipIfRunning.TabIndex = 16;
            this.checkBoxSkipIfRunning.Text = "Skip if previous job is still queued or running";
            this.checkBoxSkipIfRunning.UseVisualStyleBackColor = false;
            // 
            // ScheduleControlWithFilePath
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScrollMinSize = new System.Drawing.Size(574, 438);
            this.Controls.Add(this.tableName);
            this.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ScheduleControlWithFilePath";
            this.Size = new System.Drawing.Size(1129, 1380);
            this.tableName.ResumeLayout(false);
            this.tableName.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.groupBoxScheduleType.ResumeLayout(false);
            this.PanelDeployment.ResumeLayout(false);
            this.panelFile.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxIsActive;
        private System.Windows.Forms.CheckBox checkBoxPushdown;
        private System.Windows.Forms.CheckBox checkBoxRunOnSameServer;
        private System.Windows.Forms.CheckBox checkBoxSkipIfRunning;
        private System.Windows.Forms.ComboBox comboBoxStartItem;
        private DeploymentSelectionControl deploymentSelectionControl1;
        private FilePathTextBoxAndButtonWithCloudControl fileTextBoxFileLocation;
        private System.Windows.Forms.GroupBox groupBoxScheduleType;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label labelCacheOrNot;
        private System.Windows.Forms.Label labelDataflow;
        private System.Windows.Forms.Label labelFrequency;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelScheduleType;
        private System.Windows.Forms.Label labelServer;
        private System.Windows.Forms.Label labelStartItem;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panelFile;
        private System.Windows.Forms.RadioButton radioButtonDeployment;
        private System.Windows.Forms.RadioButton radioButtonFile;
        private ScheduleControlRealTime scheduleControlRealTime1;
        private ScheduleControlWithFrequency scheduleControlWithFrequency1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Panel PanelDeployment;
    }
}
