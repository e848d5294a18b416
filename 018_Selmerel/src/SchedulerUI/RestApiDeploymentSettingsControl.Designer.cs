using System;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Transfer;

namespace Selmerel.SchedulerUI
{
    public class RestApiDeploymentSettingsControl : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Core.RestApiDeployment _ApiDeployment;
        private System.Windows.Forms.GroupBox groupBoxFlows;
        private System.Windows.Forms.Label labelDeploymentName;
        private RestApiDeploymentGridControl restApiDeploymentGridControl1;
        private bool _Refreshing;
        private System.Windows.Forms.TextBox textBoxDeploymentName;

        private FilePathTextBoxAndButtonWithCloudControl filePathTextBoxAndButtonWithCloudControlArchive;
        private FilePathTextBoxAndButtonWithCloudControl filePathTextBoxAndButtonWithCloudControlConfig;

        #region Properties
        public Core.RestApiDeployment ApiDeployment
        {
            get => _ApiDeployment;
            set
            {
                _ApiDeployment = value;
                if (_ApiDeployment != null)
                {
                    RefreshView();
                }
            }
        }

        #endregion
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
            this.labelDeploymentName = new System.Windows.Forms.Label();
            this.textBoxDeploymentName = new System.Windows.Forms.TextBox();
            this.groupBoxFlows = new System.Windows.Forms.GroupBox();
            this.filePathTextBoxAndButtonWithCloudControlConfig = new Selmerel.WindowsControls.FilePathTextBoxAndButtonWithCloudControl();
            this.filePathTextBoxAndButtonWithCloudControlArchive = new Selmerel.WindowsControls.FilePathTextBoxAndButtonWithCloudControl();
            this.restApiDeploymentGridControl1 = new RestApiDeploymentGridControl();
            this.groupBoxFlows.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelDeploymentName
            // 
            this.labelDeploymentName.AutoSize = true;
            this.labelDeploymentName.Location = new System.Drawing.Point(3, 7);
            this.labelDeploymentName.Name = "labelDeploymentName";
            this.labelDeploymentName.Size = new System.Drawing.Size(38, 13);
            this.labelDeploymentName.TabIndex = 0;
            this.labelDeploymentName.Text = "Name:";
            // 
            // textBoxDeploymentName
            // 
            this.textBoxDeploymentName.Location = new System.Drawing.Point(85, 4);
            this.textBoxDeploymentName.Name = "textBoxDeploymentName";
            this.textBoxDeploymentName.Size = new System.Drawing.Size(335, 20);
            this.textBoxDeploymentName.TabIndex = 2;
            this.textBoxDeploymentName.TextChanged += new System.EventHandler(this.textBoxDeploymentName_TextChanged);
            // 
            // groupBoxFlows
            // 
            this.groupBoxFlows.Controls.Add(this.restApiDeploymentGridControl1);
            this.groupBoxFlows.Location = new System.Drawing.Point(6, 169);
            this.groupBoxFlows.Name = "groupBoxFlows";
            this.groupBoxFlows.Size = new System.Drawing.Size(796, 177);
            this.groupBoxFlows.TabIndex = 10;
            this.groupBoxFlows.TabStop = false;
            this.groupBoxFlows.Text = "Flows:";
            // 
            // filePathTextBoxAndButtonWithCloudControlConfig
            // 
            this.filePathTextBoxAndButtonWithCloudControlConfig.AllowFileEdit = true;
            this.filePathTextBoxAndButtonWithCloudControlConfig.AllowSkinning = true;
            this.filePathTextBoxAndButtonWithCloudControlConfig.ApplyControlFormatting = false;
            this.filePathTextBoxAndButtonWithCloudControlConfig.Description = "Config File";
            this.filePathTextBoxAndButtonWithCloudControlConfig.DesignerContext = null;
            this.filePathTextBoxAndButtonWithCloudControlConfig.DirectoryDefaultTag = "GeneralDirectory";
            this.filePathTextBoxAndButtonWithCloudControlConfig.FileContext = null;
            this.filePathTextBoxAndButtonWithCloudControlConfig.FilePathLabelText = "File Path:";
            this.filePathTextBoxAndButtonWithCloudControlConfig.FileTypes = Core.FileTypes.Xml;
            this.filePathTextBoxAndButtonWithCloudControlConfig.FileUsage = Core.FileUsage.None;
            this.filePathTextBoxAndButtonWithCloudControlConfig.IsDirectory = false;
            this.filePathTextBoxAndButtonWithCloudControlConfig.Location = new System.Drawing.Point(6, 98);
            this.filePathTextBoxAndButtonWithCloudControlConfig.Name = "filePathTextBoxAndButtonWithCloudControlConfig";
            this.filePathTextBoxAndButtonWithCloudControlConfig.Size = new System.Drawing.Size(552, 64);
            this.filePathTextBoxAndButtonWithCloudControlConfig.SuspendFocusBasedNotification = false;
            this.filePathTextBoxAndButtonWithCloudControlConfig.TabIndex = 8;
            // 
            // filePathTextBoxAndButtonWithCloudControlArchive
            // 
            this.filePathTextBoxAndButtonWithCloudControlArchive.AllowFileEdit = true;
            this.filePathTextBoxAndButtonWithCloudControlArchive.AllowSkinning = true;
            this.filePathTextBoxAndButtonWithCloudControlArchive.ApplyControlFormatting = false;
            this.filePathTextBoxAndButtonWithCloudControlArchive.Description = "Archive File";
            this.filePathTextBoxAndButtonWithCloudControlArchive.DesignerContext = null;
            this.filePathTextBoxAndButtonWithCloudControlArchive.DirectoryDefaultTag = "GeneralDirectory";
            this.filePathTextBoxAndButtonWithCloudControlArchive.FileContext = null;
            this.filePathTextBoxAndButtonWithCloudControlArchive.FilePathLabelText = "File Path:";
            this.filePathTextBoxAndButtonWithCloudControlArchive.FileTypes = Core.FileTypes.Xml;
            this.filePathTextBoxAndButtonWithCloudControlArchive.FileUsage = Core.FileUsage.None;
            this.filePathTextBoxAndButtonWithCloudControlArchive.IsDirectory = false;
            this.filePathTextBoxAndButtonWithCloudControlArchive.Location = new System.Drawing.Point(6, 32);
            this.filePathTextBoxAndButtonWithCloudControlArchive.Name = "filePathTextBoxAndButtonWithCloudControlArchive";
            this.filePathTextBoxAndButtonWithCloudControlArchive.Size = new System.Drawing.Size(552, 64);
            this.filePathTextBoxAndButtonWithCloudControlArchive.SuspendFocusBasedNotification = false;
            this.filePathTextBoxAndButtonWithCloudControlArchive.TabIndex = 7;
            // 
            // restApiDeploymentGridControl1
            // 
            this.restApiDeploymentGridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.restApiDeploymentGridControl1.Location = new System.Drawing.Point(3, 16);
            this.restApiDeploymentGridControl1.Name = "restApiDeploymentGridControl1";
            this.restApiDeploymentGridControl1.Size = new System.Drawing.Size(790, 158);
            this.restApiDeploymentGridControl1.TabIndex = 0;
            // 
            // RestApiDeploymentSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxFlows);
            this.Controls.Add(this.filePathTextBoxAndButtonWithCloudControlConfig);
            this.Controls.Add(this.filePathTextBoxAndButtonWithCloudControlArchive);
            this.Controls.Add(this.textBoxDeploymentName);
            this.Controls.Add(this.labelDeploymentName);
            this.Name = "RestApiDeploymentSettingsControl";
            this.Size = new System.Drawing.Size(946, 595);
            this.groupBoxFlows.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region constructors
        public RestApiDeploymentSettingsControl()
        {
            InitializeComponent();
            filePathTextBoxAndButtonWithCloudControlArchive.Description = "Archive File";
            filePathTextBoxAndButtonWithCloudControlConfig.Description = "Config File";

            filePathTextBoxAndButtonWithCloudControlArchive.FilePathChanged += FilePathTextBoxAndButtonWithCloudControlArchive_FilePathChanged;
            filePathTextBoxAndButtonWithCloudControlConfig.FilePathChanged += FilePathTextBoxAndButtonWithCloudControlConfig_FilePathChanged;
            filePathTextBoxAndButtonWithCloudControlArchive.FileTypes = FileTypes.RestApiDefinition;
            filePathTextBoxAndButtonWithCloudControlConfig.FileTypes = FileTypes.RestApiConfig;
        }
        #endregion
        #region Methods

        private void RefreshView()
        {
            _Refreshing = true;

            textBoxDeploymentName.Text = _ApiDeployment.Name;
            filePathTextBoxAndButtonWithCloudControlArchive.FilePath = new FilePath(_ApiDeployment.UserArchiveFilePath, true);
            filePathTextBoxAndButtonWithCloudControlConfig.FilePath = new FilePath(_ApiDeployment.UserConfigFilePath, true);

            AssignDeploymentToGrid();
            _Refreshing = false;
        }

        private void AssignDeploymentToGrid()
        {
            
        }

        private void textBoxDeploymentName_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            _ApiDeployment.Name = textBoxDeploymentName.Text;
        }

        private void FilePathTextBoxAndButtonWithCloudControlArchive_FilePathChanged(object sender, EventArgs e)
        {
            if (!_Refreshing)
            {
                _ApiDeployment.UserArchiveFilePath = filePathTextBoxAndButtonWithCloudControlArchive.FilePath.Path;
            }
            AssignDeploymentToGrid();
        }

        private void FilePathTextBoxAndButtonWithCloudControlConfig_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            _ApiDeployment.UserConfigFilePath = filePathTextBoxAndButtonWithCloudControlConfig.FilePath.Path;
        }

        #endregion
    }
}
