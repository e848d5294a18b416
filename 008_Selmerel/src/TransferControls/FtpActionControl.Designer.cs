namespace Selmerel.TransferControls
{
    partial class FtpActionControl
    {
        private System.ComponentModel.IContainer components = null;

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
            this.labelConnection = new System.Windows.Forms.Label();
            this.labelFtpAction = new System.Windows.Forms.Label();
            this.comboBox1 = new Selmerel.WindowsControls.EnumComboBox();
            this.textBoxConnectionInfo = new System.Windows.Forms.TextBox();
            this.groupBoxLocal = new System.Windows.Forms.GroupBox();
            this.fileTextBoxAndButtonLocal = new Selmerel.WindowsControls.FileTextBoxAndButton();
            this.groupBoxRemote = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonRemoteFileClick = new System.Windows.Forms.Button();
            this.textBoxRemoteFile = new System.Windows.Forms.TextBox();
            this.panelNewName = new System.Windows.Forms.Panel();
            this.textBoxNewFileName = new System.Windows.Forms.TextBox();
            this.labelNewFileName = new System.Windows.Forms.Label();
            this.buttonModelConnection = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBoxLocal.SuspendLayout();
            this.groupBoxRemote.SuspendLayout();
            this.panelNewName.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelConnection
            // 
            this.labelConnection.AutoEllipsis = true;
            this.labelConnection.BackColor = System.Drawing.SystemColors.Window;
            this.labelConnection.Location = new System.Drawing.Point(4, 8);
            this.labelConnection.Name = "labelConnection";
            this.labelConnection.Size = new System.Drawing.Size(83, 17);
            this.labelConnection.TabIndex = 0;
            this.labelConnection.Text = "Connection:";
            // 
            // labelFtpAction
            // 
            this.labelFtpAction.AutoEllipsis = true;
            this.labelFtpAction.BackColor = System.Drawing.SystemColors.Window;
            this.labelFtpAction.Location = new System.Drawing.Point(4, 34);
            this.labelFtpAction.Name = "labelFtpAction";
            this.labelFtpAction.Size = new System.Drawing.Size(83, 17);
            this.labelFtpAction.TabIndex = 3;
            this.labelFtpAction.Text = "Action:";
            // 
            // comboBox1
            // 
            this.comboBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBox1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBox1.BackColor = System.Drawing.SystemColors.Window;
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(92, 32);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(174, 21);
            this.comboBox1.TabIndex = 4;
            // 
            // textBoxConnectionInfo
            // 
            this.textBoxConnectionInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxConnectionInfo.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxConnectionInfo.Location = new System.Drawing.Point(92, 6);
            this.textBoxConnectionInfo.Name = "textBoxConnectionInfo";
            this.textBoxConnectionInfo.ReadOnly = true;
            this.textBoxConnectionInfo.Size = new System.Drawing.Size(268, 20);
            this.textBoxConnectionInfo.TabIndex = 1;
            // 
            // groupBoxLocal
            // 
            this.groupBoxLocal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxLocal.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxLocal.Controls.Add(this.fileTextBoxAndButtonLocal);
            this.groupBoxLocal.Location = new System.Drawing.Point(3, 145);
            this.groupBoxLocal.Name = "groupBoxLocal";
            this.groupBoxLocal.Size = new System.Drawing.Size(394, 80);
            this.groupBoxLocal.TabIndex = 6;
            this.groupBoxLocal.TabStop = false;
            this.groupBoxLocal.Text = "Local Info";
            // 
            // fileTextBoxAndButtonLocal
            // 
            this.fileTextBoxAndButtonLocal.AllowFileEdit = true;
            this.fileTextBoxAndButtonLocal.AllowSkinning = true;
            this.fileTextBoxAndButtonLocal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fileTextBoxAndButtonLocal.ApplyControlFormatting = false;
            this.fileTextBoxAndButtonLocal.BackColor = System.Drawing.SystemColors.Window;
            this.fileTextBoxAndButtonLocal.DesignerContext = null;
            this.fileTextBoxAndButtonLocal.DirectoryDefaultTag = "GeneralDirectory";
            this.fileTextBoxAndButtonLocal.FileContext = null;
            this.fileTextBoxAndButtonLocal.FilePathLabelText = "Path";
            this.fileTextBoxAndButtonLocal.FileTypes = Selmerel.Core.FileTypes.All;
            this.fileTextBoxAndButtonLocal.FileUsage = Selmerel.Core.FileUsage.Read;
            this.fileTextBoxAndButtonLocal.IsDirectory = false;
            this.fileTextBoxAndButtonLocal.Location = new System.Drawing.Point(6, 20);
            this.fileTextBoxAndButtonLocal.Margin = new System.Windows.Forms.Padding(4);
            this.fileTextBoxAndButtonLocal.Name = "fileTextBoxAndButtonLocal";
            this.fileTextBoxAndButtonLocal.RemoveLeftMargin = false;
            this.fileTextBoxAndButtonLocal.Size = new System.Drawing.Size(382, 53);
            this.fileTextBoxAndButtonLocal.TabIndex = 0;
            // 
            // groupBoxRemote
            // 
            this.groupBoxRemote.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxRemote.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxRemote.Controls.Add(this.label1);
            this.groupBoxRemote.Controls.Add(this.buttonRemoteFileClick);
            this.groupBoxRemote.Controls.Add(this.textBoxRemoteFile);
            this.groupBoxRemote.Controls.Add(this.panelNewName);
            this.groupBoxRemote.Location = new System.Drawing.Point(3, 59);
            this.groupBoxRemote.Name = "groupBoxRemote";
            this.groupBoxRemote.Size = new System.Drawing.Size(394, 80);
            this.groupBoxRemote.TabIndex = 5;
            this.groupBoxRemote.TabStop = false;
            this.groupBoxRemote.Text = "Remote Info";
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.Location = new System.Drawing.Point(7, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "Path:";
            // 
            // buttonRemoteFileClick
            // 
            this.buttonRemoteFileClick.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRemoteFileClick.BackColor = System.Drawing.SystemColors.Window;
            this.buttonRemoteFileClick.Location = new System.Drawing.Point(359, 13);
            this.buttonRemoteFileClick.Name = "buttonRemoteFileClick";
            this.buttonRemoteFileClick.Size = new System.Drawing.Size(31, 23);
            this.buttonRemoteFileClick.TabIndex = 2;
            this.buttonRemoteFileClick.Text = "...";
            this.buttonRemoteFileClick.UseVisualStyleBackColor = false;
            this.buttonRemoteFileClick.Click += new System.EventHandler(this.buttonRemoteFileClick_Click);
            // 
            // textBoxRemoteFile
            // 
            this.textBoxRemoteFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxRemoteFile.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxRemoteFile.Location = new System.Drawing.Point(89, 15);
            this.textBoxRemoteFile.Name = "textBoxRemoteFile";
            this.textBoxRemoteFile.Size = new System.Drawing.Size(268, 20);
            this.textBoxRemoteFile.TabIndex = 1;
            // 
            // panelNewName
            // 
            this.panelNewName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelNewName.BackColor = System.Drawing.SystemColors.Window;
            this.panelNewName.Controls.Add(this.textBoxNewFileName);
            this.panelNewName.Controls.Add(this.labelNewFileName);
            this.panelNewName.Location = new System.Drawing.Point(10, 42);
            this.panelNewName.Name = "panelNewName";
            this.panelNewName.Size = new System.Drawing.Size(384, 32);
            this.panelNewName.TabIndex = 7;
            // 
            // textBoxNewFileName
            // 
            this.textBoxNewFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxNewFileName.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxNewFileName.Location = new System.Drawing.Point(117, 2);
            this.textBoxNewFileName.Name = "textBoxNewFileName";
            this.textBoxNewFileName.Size = new System.Drawing.Size(262, 20);
            this.textBoxNewFileName.TabIndex = 1;
            // 
            // labelNewFileName
            // 
            this.labelNewFileName.AutoEllipsis = true;
            this.labelNewFileName.BackColor = System.Drawing.SystemColors.Window;
            this.labelNewFileName.Location = new System.Drawing.Point(5, 4);
            this.labelNewFileName.Name = "labelNewFileName";
            this.labelNewFileName.Size = new System.Drawing.Size(106, 17);
            this.labelNewFileName.TabIndex = 0;
            this.labelNewFileName.Text = "New File Name:";
            // 
            // buttonModelConnection
            // 
            this.buttonModelConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonModelConnection.BackColor = System.Drawing.SystemColors.Window;
            this.buttonModelConnection.Location = new System.Drawing.Point(362, 6);
            this.buttonModelConnection.Name = "buttonModelConnection";
            this.buttonModelConnection.Size = new System.Drawing.Size(31, 23);
            this.buttonModelConnection.TabIndex = 2;
            this.buttonModelConnection.Text = "...";
            this.buttonModelConnection.UseVisualStyleBackColor = false;
            this.buttonModelConnection.Click += new System.EventHandler(this.buttonModelConnection_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonModelConnection);
            this.panel1.Controls.Add(this.groupBoxRemote);
            this.panel1.Controls.Add(this.groupBoxLocal);
            this.panel1.Controls.Add(this.textBoxConnectionInfo);
            this.panel1.Controls.Add(this.comboBox1);
            this.panel1.Controls.Add(this.labelFtpAction);
            this.panel1.Controls.Add(this.labelConnection);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(400, 246);
            this.panel1.TabIndex = 7;
            // 
            // FtpActionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "FtpActionControl";
            this.Size = new System.Drawing.Size(400, 246);
            this.groupBoxLocal.ResumeLayout(false);
            this.groupBoxRemote.ResumeLayout(false);
            this.groupBoxRemote.PerformLayout();
            this.panelNewName.ResumeLayout(false);
            this.panelNewName.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label labelConnection;
        private System.Windows.Forms.Label labelFtpAction;
        private Selmerel.WindowsControls.EnumComboBox comboBox1;
        private System.Windows.Forms.TextBox textBoxConnectionInfo;
        private System.Windows.Forms.GroupBox groupBoxLocal;
        private System.Windows.Forms.GroupBox groupBoxRemote;
        private System.Windows.Forms.Panel panelNewName;
        private System.Windows.Forms.TextBox textBoxNewFileName;
        private System.Windows.Forms.Label labelNewFileName;
        protected Selmerel.WindowsControls.FileTextBoxAndButton fileTextBoxAndButtonLocal;
        private System.Windows.Forms.Button buttonModelConnection;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonRemoteFileClick;
        private System.Windows.Forms.TextBox textBoxRemoteFile;
        private System.Windows.Forms.Panel panel1;
    }
}
