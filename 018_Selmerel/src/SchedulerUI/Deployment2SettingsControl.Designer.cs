using System.Drawing;
using System.Windows.Forms;

using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.SchedulerUI
{
    partial class Deployment2SettingsControl
    {
        private System.ComponentModel.IContainer components;
        private Label labelDeploymentName;
        private TextBox textBoxDeploymentName;
        private FilePathTextBoxAndButtonWithCloudControl filePathTextBoxAndButtonWithCloudControlArchive;

        protected override void Dispose (bool disposing)
        {
            if (disposing && components != null) {

                components.Dispose ();
            }

            base.Dispose (disposing);
        }

        private void InitializeComponent ()
        {
            labelDeploymentName = new Label ();
            textBoxDeploymentName = new TextBox ();
            filePathTextBoxAndButtonWithCloudControlArchive = new FilePathTextBoxAndButtonWithCloudControl ();
            SuspendLayout ();

            labelDeploymentName.AutoSize = true;
            labelDeploymentName.Location = new Point (3, 7);
            labelDeploymentName.Name = "labelDeploymentName";
            labelDeploymentName.Size = new Size (38, 13);
            labelDeploymentName.TabIndex = 0;
            labelDeploymentName.Text = "Name:";

            textBoxDeploymentName.Location = new Point (85, 4);
            textBoxDeploymentName.Name = "textBoxDeploymentName";
            textBoxDeploymentName.Size = new Size (335, 20);
            textBoxDeploymentName.TabIndex = 2;
            textBoxDeploymentName.TextChanged += new System.EventHandler (textBoxDeploymentName_TextChanged);

            filePathTextBoxAndButtonWithCloudControlArchive.AllowFileEdit = true;
            filePathTextBoxAndButtonWithCloudControlArchive.AllowSkinning = true;
            filePathTextBoxAndButtonWithCloudControlArchive.ApplyControlFormatting = false;
            filePathTextBoxAndButtonWithCloudControlArchive.Description = "Archive File";
            filePathTextBoxAndButtonWithCloudControlArchive.DesignerContext = null;
            filePathTextBoxAndButtonWithCloudControlArchive.DirectoryDefaultTag = "GeneralDirectory";
            filePathTextBoxAndButtonWithCloudControlArchive.FileContext = null;
            filePathTextBoxAndButtonWithCloudControlArchive.FilePathLabelText = "File Path:";
            filePathTextBoxAndButtonWithCloudControlArchive.FileTypes = FileTypes.Excel;
            filePathTextBoxAndButtonWithCloudControlArchive.FileUsage = FileUsage.Read;
            filePathTextBoxAndButtonWithCloudControlArchive.IsDirectory = false;
            filePathTextBoxAndButtonWithCloudControlArchive.Location = new Point (6, 32);
            filePathTextBoxAndButtonWithCloudControlArchive.Margin = new Padding (4, 4, 4, 4);
            filePathTextBoxAndButtonWithCloudControlArchive.Name = "filePathTextBoxAndButtonWithCloudControlArchive";
            filePathTextBoxAndButtonWithCloudControlArchive.Size = new Size (552, 64);
            filePathTextBoxAndButtonWithCloudControlArchive.SuspendFocusBasedNotification = false;
            filePathTextBoxAndButtonWithCloudControlArchive.TabIndex = 7;

            AutoScaleDimensions = new SizeF (6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add (filePathTextBoxAndButtonWithCloudControlArchive);
            Controls.Add (textBoxDeploymentName);
            Controls.Add (labelDeploymentName);
            Name = "Deployment2SettingsControl";
            Size = new Size (767, 347);
            ResumeLayout (false);
            PerformLayout ();
        }
    }
}
