namespace Selmerel.WindowsControls.ScheduleUI
{
    partial class RunOnFileDropScheduleControl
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
            groupBoxDroppedFileName = new System.Windows.Forms.GroupBox();
            label1 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            numericUpDownPollingInterval = new System.Windows.Forms.NumericUpDown();
            label2 = new System.Windows.Forms.Label();
            checkBoxUsePolling = new System.Windows.Forms.CheckBox();
            groupBoxTransferSetting = new System.Windows.Forms.GroupBox();
            textBoxDestinationFileExtension = new System.Windows.Forms.TextBox();
            labelDestinationFileExtension = new System.Windows.Forms.Label();
            buttonDestinationDirectory = new System.Windows.Forms.Button();
            labelDestinationDirectory = new System.Windows.Forms.Label();
            textBoxDestinationDirectory = new System.Windows.Forms.TextBox();
            checkBoxBuildDestinationFilePath = new System.Windows.Forms.CheckBox();
            checkBoxSetDroppedFileAsSource = new System.Windows.Forms.CheckBox();
            filePathTextBoxAndButtonControl1 = new FilePathTextBoxAndButtonControl();
            checkBoxRename = new System.Windows.Forms.CheckBox();
            checkBoxProcessExistingFilesOnStartup = new System.Windows.Forms.CheckBox();
            label4 = new System.Windows.Forms.Label();
            checkBoxWatchSubdirectories = new System.Windows.Forms.CheckBox();
            labelFileFilter = new System.Windows.Forms.Label();
            labelDirectoryToWatch = new System.Windows.Forms.Label();
            textBoxFileFilter = new System.Windows.Forms.TextBox();
            groupBox1 = new System.Windows.Forms.GroupBox();
            checkBoxRenameWithDateTime = new System.Windows.Forms.CheckBox();
            checkBoxRenameWithJobId = new System.Windows.Forms.CheckBox();
            buttonMoveDirectory = new System.Windows.Forms.Button();
            textBoxMoveDirectory = new System.Windows.Forms.TextBox();
            radioButtonMoveFile = new System.Windows.Forms.RadioButton();
            radioButtonDeleteFile = new System.Windows.Forms.RadioButton();
            radioButtonRenameApendDateTime = new System.Windows.Forms.RadioButton();
            radioButtonRenameAppendJobId = new System.Windows.Forms.RadioButton();
            radioButtonNoAction = new System.Windows.Forms.RadioButton();
            groupBoxDroppedFileName.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownPollingInterval).BeginInit();
            groupBoxTransferSetting.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // groupBoxDroppedFileName
            // 
            groupBoxDroppedFileName.BackColor = System.Drawing.SystemColors.Window;
            groupBoxDroppedFileName.Controls.Add(label1);
            groupBoxDroppedFileName.Controls.Add(label3);
            groupBoxDroppedFileName.Controls.Add(numericUpDownPollingInterval);
            groupBoxDroppedFileName.Controls.Add(label2);
            groupBoxDroppedFileName.Controls.Add(checkBoxUsePolling);
            groupBoxDroppedFileName.Controls.Add(groupBoxTransferSetting);
            groupBoxDroppedFileName.Controls.Add(filePathTextBoxAndButtonControl1);
            groupBoxDroppedFileName.Controls.Add(checkBoxRename);
            groupBoxDroppedFileName.Controls.Add(checkBoxProcessExistingFilesOnStartup);
            groupBoxDroppedFileName.Controls.Add(label4);
            groupBoxDroppedFileName.Controls.Add(checkBoxWatchSubdirectories);
            groupBoxDroppedFileName.Controls.Add(labelFileFilter);
            groupBoxDroppedFileName.Controls.Add(labelDirectoryToWatch);
            groupBoxDroppedFileName.Controls.Add(textBoxFileFilter);
            groupBoxDroppedFileName.Dock = System.Windows.Forms.DockStyle.Top;
            groupBoxDroppedFileName.Location = new System.Drawing.Point(0, 0);
            groupBoxDroppedFileName.Name = "groupBoxDroppedFileName";
            groupBoxDroppedFileName.Size = new System.Drawing.Size(578, 232);
            groupBoxDroppedFileName.TabIndex = 0;
            groupBoxDroppedFileName.TabStop = false;
            groupBoxDroppedFileName.Text = "Dropped file info";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.BackColor = System.Drawing.SystemColors.Window;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label1.ForeColor = System.Drawing.Color.Gray;
            label1.Location = new System.Drawing.Point(101, 177);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(245, 13);
            label1.TabIndex = 20;
            label1.Text = "(Check this option if you are using a network drive)";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.BackColor = System.Drawing.SystemColors.Window;
            label3.Location = new System.Drawing.Point(161, 201);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(47, 13);
            label3.TabIndex = 14;
            label3.Text = "seconds";
            // 
            // numericUpDownPollingInterval
            // 
            numericUpDownPollingInterval.BackColor = System.Drawing.SystemColors.Window;
            numericUpDownPollingInterval.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            numericUpDownPollingInterval.Location = new System.Drawing.Point(95, 199);
            numericUpDownPollingInterval.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            numericUpDownPollingInterval.Name = "numericUpDownPollingInterval";
            numericUpDownPollingInterval.Size = new System.Drawing.Size(57, 20);
            numericUpDownPollingInterval.TabIndex = 13;
            numericUpDownPollingInterval.Value = new decimal(new int[] { 30, 0, 0, 0 });
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.BackColor = System.Drawing.SystemColors.Window;
            label2.Location = new System.Drawing.Point(14, 201);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(75, 13);
            label2.TabIndex = 12;
            label2.Text = "Polling interval";
            // 
            // checkBoxUsePolling
            // 
            checkBoxUsePolling.AutoSize = true;
            checkBoxUsePolling.BackColor = System.Drawing.SystemColors.Window;
            checkBoxUsePolling.Location = new System.Drawing.Point(16, 176);
            checkBoxUsePolling.Name = "checkBoxUsePolling";
            checkBoxUsePolling.Size = new System.Drawing.Size(79, 17);
            checkBoxUsePolling.TabIndex = 11;
            checkBoxUsePolling.Text = "Use Polling";
            checkBoxUsePolling.UseVisualStyleBackColor = false;
            // 
            // groupBoxTransferSetting
            // 
            groupBoxTransferSetting.BackColor = System.Drawing.SystemColors.Window;
            groupBoxTransferSetting.Controls.Add(textBoxDestinationFileExtension);
            groupBoxTransferSetting.Controls.Add(labelDestinationFileExtension);
            groupBoxTransferSetting.Controls.Add(buttonDestinationDirectory);
            groupBoxTransferSetting.Controls.Add(labelDestinationDirectory);
            groupBoxTransferSetting.Controls.Add(textBoxDestinationDirectory);
            groupBoxTransferSetting.Controls.Add(checkBoxBuildDestinationFilePath);
            groupBoxTransferSetting.Controls.Add(checkBoxSetDroppedFileAsSource);
            groupBoxTransferSetting.Location = new System.Drawing.Point(3, 298);
            groupBoxTransferSetting.Name = "groupBoxTransferSetting";
            groupBoxTransferSetting.Size = new System.Drawing.Size(661, 13);
            groupBoxTransferSetting.TabIndex = 1;
            groupBoxTransferSetting.TabStop = false;
            groupBoxTransferSetting.Text = "Transfer File Paths";
            // 
            // textBoxDestinationFileExtension
            // 
            textBoxDestinationFileExtension.BackColor = System.Drawing.SystemColors.Window;
            textBoxDestinationFileExtension.Location = new System.Drawing.Point(138, 106);
            textBoxDestinationFileExtension.Name = "textBoxDestinationFileExtension";
            textBoxDestinationFileExtension.Size = new System.Drawing.Size(68, 20);
            textBoxDestinationFileExtension.TabIndex = 6;
            // 
            // labelDestinationFileExtension
            // 
            labelDestinationFileExtension.AutoSize = true;
            labelDestinationFileExtension.BackColor = System.Drawing.SystemColors.Window;
            labelDestinationFileExtension.Location = new System.Drawing.Point(13, 109);
            labelDestinationFileExtension.Name = "labelDestinationFileExtension";
            labelDestinationFileExtension.Size = new System.Drawing.Size(124, 13);
            labelDestinationFileExtension.TabIndex = 5;
            labelDestinationFileExtension.Text = "Destination file extension";
            // 
            // buttonDestinationDirectory
            // 
            buttonDestinationDirectory.BackColor = System.Drawing.SystemColors.Window;
            buttonDestinationDirectory.Location = new System.Drawing.Point(470, 77);
            buttonDestinationDirectory.Name = "buttonDestinationDirectory";
            buttonDestinationDirectory.Size = new System.Drawing.Size(30, 23);
            buttonDestinationDirectory.TabIndex = 4;
            buttonDestinationDirectory.Text = "...";
            buttonDestinationDirectory.UseVisualStyleBackColor = false;
            // 
            // labelDestinationDirectory
            // 
            labelDestinationDirectory.AutoSize = true;
            labelDestinationDirectory.BackColor = System.Drawing.SystemColors.Window;
            labelDestinationDirectory.Location = new System.Drawing.Point(13, 82);
            labelDestinationDirectory.Name = "labelDestinationDirectory";
            labelDestinationDirectory.Size = new System.Drawing.Size(103, 13);
            labelDestinationDirectory.TabIndex = 2;
            labelDestinationDirectory.Text = "Destination directory";
            // 
            // textBoxDestinationDirectory
            // 
            textBoxDestinationDirectory.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            textBoxDestinationDirectory.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            textBoxDestinationDirectory.BackColor = System.Drawing.SystemColors.Window;
            textBoxDestinationDirectory.Location = new System.Drawing.Point(138, 79);
            textBoxDestinationDirectory.Name = "textBoxDestinationDirectory";
            textBoxDestinationDirectory.Size = new System.Drawing.Size(329, 20);
            textBoxDestinationDirectory.TabIndex = 3;
            // 
            // checkBoxBuildDestinationFilePath
            // 
            checkBoxBuildDestinationFilePath.AutoSize = true;
            checkBoxBuildDestinationFilePath.BackColor = System.Drawing.SystemColors.Window;
            checkBoxBuildDestinationFilePath.Checked = true;
            checkBoxBuildDestinationFilePath.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxBuildDestinationFilePath.Location = new System.Drawing.Point(16, 50);
            checkBoxBuildDestinationFilePath.Name = "checkBoxBuildDestinationFilePath";
            checkBoxBuildDestinationFilePath.Size = new System.Drawing.Size(470, 17);
            checkBoxBuildDestinationFilePath.TabIndex = 1;
            checkBoxBuildDestinationFilePath.Text = "Build destination path using source file name (applicable when source and destination are files)";
            checkBoxBuildDestinationFilePath.UseVisualStyleBackColor = false;
            // 
            // checkBoxSetDroppedFileAsSource
            // 
            checkBoxSetDroppedFileAsSource.AutoSize = true;
            checkBoxSetDroppedFileAsSource.BackColor = System.Drawing.SystemColors.Window;
            checkBoxSetDroppedFileAsSource.Location = new System.Drawing.Point(16, 25);
            checkBoxSetDroppedFileAsSource.Name = "checkBoxSetDroppedFileAsSource";
            checkBoxSetDroppedFileAsSource.Size = new System.Drawing.Size(305, 17);
            checkBoxSetDroppedFileAsSource.TabIndex = 0;
            checkBoxSetDroppedFileAsSource.Text = "Set dropped file as source (applicable when source is a file)";
            checkBoxSetDroppedFileAsSource.UseVisualStyleBackColor = false;
            // 
            // filePathTextBoxAndButtonControl1
            // 
            filePathTextBoxAndButtonControl1.AllowFileEdit = true;
            filePathTextBoxAndButtonControl1.AllowSkinning = true;
            filePathTextBoxAndButtonControl1.ApplyControlFormatting = false;
            filePathTextBoxAndButtonControl1.BackColor = System.Drawing.SystemColors.Window;
            filePathTextBoxAndButtonControl1.FileTypes = Core.FileTypes.Directory;
            filePathTextBoxAndButtonControl1.FileUsage = Core.FileUsage.None;
            filePathTextBoxAndButtonControl1.IsDirectory = false;
            filePathTextBoxAndButtonControl1.Location = new System.Drawing.Point(133, 14);
            filePathTextBoxAndButtonControl1.Name = "filePathTextBoxAndButtonControl1";
            filePathTextBoxAndButtonControl1.Size = new System.Drawing.Size(330, 52);
            filePathTextBoxAndButtonControl1.TabIndex = 19;
            // 
            // checkBoxRename
            // 
            checkBoxRename.AutoSize = true;
            checkBoxRename.BackColor = System.Drawing.SystemColors.Window;
            checkBoxRename.Location = new System.Drawing.Point(16, 153);
            checkBoxRename.Name = "checkBoxRename";
            checkBoxRename.Size = new System.Drawing.Size(85, 17);
            checkBoxRename.TabIndex = 18;
            checkBoxRename.Text = "Rename File";
            checkBoxRename.UseVisualStyleBackColor = false;
            checkBoxRename.CheckedChanged += checkBoxRename_CheckedChanged;
            // 
            // checkBoxProcessExistingFilesOnStartup
            // 
            checkBoxProcessExistingFilesOnStartup.AutoSize = true;
            checkBoxProcessExistingFilesOnStartup.BackColor = System.Drawing.SystemColors.Window;
            checkBoxProcessExistingFilesOnStartup.Location = new System.Drawing.Point(16, 132);
            checkBoxProcessExistingFilesOnStartup.Name = "checkBoxProcessExistingFilesOnStartup";
            checkBoxProcessExistingFilesOnStartup.Size = new System.Drawing.Size(181, 17);
            checkBoxProcessExistingFilesOnStartup.TabIndex = 17;
            checkBoxProcessExistingFilesOnStartup.Text = "Process Existing Files On Startup";
            checkBoxProcessExistingFilesOnStartup.UseVisualStyleBackColor = false;
            checkBoxProcessExistingFilesOnStartup.CheckedChanged += checkBoxProcessExistingFilesOnStartup_CheckedChanged;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.BackColor = System.Drawing.SystemColors.Window;
            label4.ForeColor = System.Drawing.Color.Gray;
            label4.Location = new System.Drawing.Point(13, 87);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(450, 13);
            label4.TabIndex = 16;
            label4.Text = "(Only files that meet this filter would be processed by this transfer. All other files will be ignored.)";
            // 
            // checkBoxWatchSubdirectories
            // 
            checkBoxWatchSubdirectories.AutoSize = true;
            checkBoxWatchSubdirectories.BackColor = System.Drawing.SystemColors.Window;
            checkBoxWatchSubdirectories.Location = new System.Drawing.Point(16, 110);
            checkBoxWatchSubdirectories.Name = "checkBoxWatchSubdirectories";
            checkBoxWatchSubdirectories.Size = new System.Drawing.Size(126, 17);
            checkBoxWatchSubdirectories.TabIndex = 5;
            checkBoxWatchSubdirectories.Text = "Watch subdirectories";
            checkBoxWatchSubdirectories.UseVisualStyleBackColor = false;
            // 
            // labelFileFilter
            // 
            labelFileFilter.AutoSize = true;
            labelFileFilter.BackColor = System.Drawing.SystemColors.Window;
            labelFileFilter.Location = new System.Drawing.Point(13, 70);
            labelFileFilter.Name = "labelFileFilter";
            labelFileFilter.Size = new System.Drawing.Size(93, 13);
            labelFileFilter.TabIndex = 3;
            labelFileFilter.Text = "File filter (e.g. *.txt)";
            // 
            // labelDirectoryToWatch
            // 
            labelDirectoryToWatch.AutoSize = true;
            labelDirectoryToWatch.BackColor = System.Drawing.SystemColors.Window;
            labelDirectoryToWatch.Location = new System.Drawing.Point(13, 18);
            labelDirectoryToWatch.Name = "labelDirectoryToWatch";
            labelDirectoryToWatch.Size = new System.Drawing.Size(93, 13);
            labelDirectoryToWatch.TabIndex = 0;
            labelDirectoryToWatch.Text = "Directory to watch";
            // 
            // textBoxFileFilter
            // 
            textBoxFileFilter.BackColor = System.Drawing.SystemColors.Window;
            textBoxFileFilter.Location = new System.Drawing.Point(133, 66);
            textBoxFileFilter.Name = "textBoxFileFilter";
            textBoxFileFilter.Size = new System.Drawing.Size(175, 20);
            textBoxFileFilter.TabIndex = 4;
            // 
            // groupBox1
            // 
            groupBox1.BackColor = System.Drawing.SystemColors.Window;
            groupBox1.Controls.Add(checkBoxRenameWithDateTime);
            groupBox1.Controls.Add(checkBoxRenameWithJobId);
            groupBox1.Controls.Add(buttonMoveDirectory);
            groupBox1.Controls.Add(textBoxMoveDirectory);
            groupBox1.Controls.Add(radioButtonMoveFile);
            groupBox1.Controls.Add(radioButtonDeleteFile);
            groupBox1.Controls.Add(radioButtonRenameApendDateTime);
            groupBox1.Controls.Add(radioButtonRenameAppendJobId);
            groupBox1.Controls.Add(radioButtonNoAction);
            groupBox1.Location = new System.Drawing.Point(0, 268);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(578, 192);
            groupBox1.TabIndex = 12;
            groupBox1.TabStop = false;
            groupBox1.Text = "Source File Action After Successful Transfer Completion";
            groupBox1.Visible = false;
            // 
            // checkBoxRenameWithDateTime
            // 
            checkBoxRenameWithDateTime.AutoSize = true;
            checkBoxRenameWithDateTime.BackColor = System.Drawing.SystemColors.Window;
            checkBoxRenameWithDateTime.Location = new System.Drawing.Point(25, 169);
            checkBoxRenameWithDateTime.Name = "checkBoxRenameWithDateTime";
            checkBoxRenameWithDateTime.Size = new System.Drawing.Size(115, 17);
            checkBoxRenameWithDateTime.TabIndex = 8;
            checkBoxRenameWithDateTime.Text = "Append Date Time";
            checkBoxRenameWithDateTime.UseVisualStyleBackColor = false;
            checkBoxRenameWithDateTime.CheckedChanged += checkBoxRenameWithDateTime_CheckedChanged;
            // 
            // checkBoxRenameWithJobId
            // 
            checkBoxRenameWithJobId.AutoSize = true;
            checkBoxRenameWithJobId.BackColor = System.Drawing.SystemColors.Window;
            checkBoxRenameWithJobId.Location = new System.Drawing.Point(25, 147);
            checkBoxRenameWithJobId.Name = "checkBoxRenameWithJobId";
            checkBoxRenameWithJobId.Size = new System.Drawing.Size(95, 17);
            checkBoxRenameWithJobId.TabIndex = 7;
            checkBoxRenameWithJobId.Text = "Append Job Id";
            checkBoxRenameWithJobId.UseVisualStyleBackColor = false;
            checkBoxRenameWithJobId.CheckedChanged += checkBoxRenameWithJobId_CheckedChanged;
            // 
            // buttonMoveDirectory
            // 
            buttonMoveDirectory.BackColor = System.Drawing.SystemColors.Window;
            buttonMoveDirectory.Location = new System.Drawing.Point(458, 119);
            buttonMoveDirectory.Name = "buttonMoveDirectory";
            buttonMoveDirectory.Size = new System.Drawing.Size(30, 23);
            buttonMoveDirectory.TabIndex = 6;
            buttonMoveDirectory.Text = "...";
            buttonMoveDirectory.UseVisualStyleBackColor = false;
            // 
            // textBoxMoveDirectory
            // 
            textBoxMoveDirectory.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            textBoxMoveDirectory.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            textBoxMoveDirectory.BackColor = System.Drawing.SystemColors.Window;
            textBoxMoveDirectory.Location = new System.Drawing.Point(122, 121);
            textBoxMoveDirectory.Name = "textBoxMoveDirectory";
            textBoxMoveDirectory.Size = new System.Drawing.Size(332, 20);
            textBoxMoveDirectory.TabIndex = 5;
            // 
            // radioButtonMoveFile
            // 
            radioButtonMoveFile.AutoSize = true;
            radioButtonMoveFile.BackColor = System.Drawing.SystemColors.Window;
            radioButtonMoveFile.Location = new System.Drawing.Point(6, 122);
            radioButtonMoveFile.Name = "radioButtonMoveFile";
            radioButtonMoveFile.Size = new System.Drawing.Size(90, 17);
            radioButtonMoveFile.TabIndex = 4;
            radioButtonMoveFile.TabStop = true;
            radioButtonMoveFile.Text = "Move File To:";
            radioButtonMoveFile.UseVisualStyleBackColor = false;
            // 
            // radioButtonDeleteFile
            // 
            radioButtonDeleteFile.AutoSize = true;
            radioButtonDeleteFile.BackColor = System.Drawing.SystemColors.Window;
            radioButtonDeleteFile.Location = new System.Drawing.Point(7, 99);
            radioButtonDeleteFile.Name = "radioButtonDeleteFile";
            radioButtonDeleteFile.Size = new System.Drawing.Size(112, 17);
            radioButtonDeleteFile.TabIndex = 3;
            radioButtonDeleteFile.TabStop = true;
            radioButtonDeleteFile.Text = "Delete Source File";
            radioButtonDeleteFile.UseVisualStyleBackColor = false;
            // 
            // radioButtonRenameApendDateTime
            // 
            radioButtonRenameApendDateTime.AutoSize = true;
            radioButtonRenameApendDateTime.BackColor = System.Drawing.SystemColors.Window;
            radioButtonRenameApendDateTime.Location = new System.Drawing.Point(7, 76);
            radioButtonRenameApendDateTime.Name = "radioButtonRenameApendDateTime";
            radioButtonRenameApendDateTime.Size = new System.Drawing.Size(216, 17);
            radioButtonRenameApendDateTime.TabIndex = 2;
            radioButtonRenameApendDateTime.TabStop = true;
            radioButtonRenameApendDateTime.Text = "Rename Source File - Append DateTime";
            radioButtonRenameApendDateTime.UseVisualStyleBackColor = false;
            // 
            // radioButtonRenameAppendJobId
            // 
            radioButtonRenameAppendJobId.AutoSize = true;
            radioButtonRenameAppendJobId.BackColor = System.Drawing.SystemColors.Window;
            radioButtonRenameAppendJobId.Location = new System.Drawing.Point(7, 53);
            radioButtonRenameAppendJobId.Name = "radioButtonRenameAppendJobId";
            radioButtonRenameAppendJobId.Size = new System.Drawing.Size(199, 17);
            radioButtonRenameAppendJobId.TabIndex = 1;
            radioButtonRenameAppendJobId.TabStop = true;
            radioButtonRenameAppendJobId.Text = "Rename Source File - Append Job Id";
            radioButtonRenameAppendJobId.UseVisualStyleBackColor = false;
            // 
            // radioButtonNoAction
            // 
            radioButtonNoAction.AutoSize = true;
            radioButtonNoAction.BackColor = System.Drawing.SystemColors.Window;
            radioButtonNoAction.Location = new System.Drawing.Point(7, 29);
            radioButtonNoAction.Name = "radioButtonNoAction";
            radioButtonNoAction.Size = new System.Drawing.Size(72, 17);
            radioButtonNoAction.TabIndex = 0;
            radioButtonNoAction.TabStop = true;
            radioButtonNoAction.Text = "No Action";
            radioButtonNoAction.UseVisualStyleBackColor = false;
            // 
            // RunOnFileDropScheduleControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoScroll = true;
            Controls.Add(groupBoxDroppedFileName);
            Controls.Add(groupBox1);
            Name = "RunOnFileDropScheduleControl";
            Size = new System.Drawing.Size(544, 219);
            groupBoxDroppedFileName.ResumeLayout(false);
            groupBoxDroppedFileName.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownPollingInterval).EndInit();
            groupBoxTransferSetting.ResumeLayout(false);
            groupBoxTransferSetting.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxDroppedFileName;
        private System.Windows.Forms.TextBox textBoxFileFilter;
        private System.Windows.Forms.GroupBox groupBoxTransferSetting;
        private System.Windows.Forms.CheckBox checkBoxBuildDestinationFilePath;
        private System.Windows.Forms.CheckBox checkBoxSetDroppedFileAsSource;
        private System.Windows.Forms.TextBox textBoxDestinationFileExtension;
        private System.Windows.Forms.Label labelDestinationFileExtension;
        private System.Windows.Forms.Button buttonDestinationDirectory;
        private System.Windows.Forms.Label labelDestinationDirectory;
        private System.Windows.Forms.TextBox textBoxDestinationDirectory;
        private System.Windows.Forms.CheckBox checkBoxWatchSubdirectories;
        private System.Windows.Forms.Label labelFileFilter;
        private System.Windows.Forms.Label labelDirectoryToWatch;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButtonDeleteFile;
        private System.Windows.Forms.RadioButton radioButtonRenameApendDateTime;
        private System.Windows.Forms.RadioButton radioButtonRenameAppendJobId;
        private System.Windows.Forms.RadioButton radioButtonNoAction;
        private System.Windows.Forms.Button buttonMoveDirectory;
        private System.Windows.Forms.TextBox textBoxMoveDirectory;
        private System.Windows.Forms.RadioButton radioButtonMoveFile;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numericUpDownPollingInterval;
        private System.Windows.Forms.CheckBox checkBoxUsePolling;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox checkBoxRenameWithDateTime;
        private System.Windows.Forms.CheckBox checkBoxRenameWithJobId;
        private System.Windows.Forms.CheckBox checkBoxProcessExistingFilesOnStartup;
        private FilePathTextBoxAndButtonControl filePathTextBoxAndButtonControl1;
        private System.Windows.Forms.CheckBox checkBoxRename;
        private System.Windows.Forms.Label label1;
    }
}
