namespace Selmerel.TransferFlowUI
{
    partial class TestConfigControl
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxUseRandomData = new System.Windows.Forms.CheckBox();
            this.filePathTextBoxRegressionDirectory = new Selmerel.WindowsControls.FilePathTextBoxAndButtonWithCloudControl();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxUseRandomData);
            this.groupBox1.Controls.Add(this.filePathTextBoxRegressionDirectory);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(771, 346);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Configuration";
            // 
            // checkBoxUseRandomData
            // 
            this.checkBoxUseRandomData.AutoSize = true;
            this.checkBoxUseRandomData.Checked = true;
            this.checkBoxUseRandomData.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUseRandomData.Location = new System.Drawing.Point(84, 89);
            this.checkBoxUseRandomData.Name = "checkBoxUseRandomData";
            this.checkBoxUseRandomData.Size = new System.Drawing.Size(141, 17);
            this.checkBoxUseRandomData.TabIndex = 1;
            this.checkBoxUseRandomData.Text = "Use Random Input Data";
            this.checkBoxUseRandomData.UseVisualStyleBackColor = true;
            this.checkBoxUseRandomData.CheckedChanged += new System.EventHandler(this.checkBoxUseRandomData_CheckedChanged);
            // 
            // filePathTextBoxRegressionDirectory
            // 
            this.filePathTextBoxRegressionDirectory.AllowFileEdit = true;
            this.filePathTextBoxRegressionDirectory.AllowSkinning = true;
            this.filePathTextBoxRegressionDirectory.ApplyControlFormatting = false;
            this.filePathTextBoxRegressionDirectory.Description = "Regression";
            this.filePathTextBoxRegressionDirectory.DesignerContext = null;
            this.filePathTextBoxRegressionDirectory.DirectoryDefaultTag = "GeneralDirectory";
            this.filePathTextBoxRegressionDirectory.FileContext = null;
            this.filePathTextBoxRegressionDirectory.FilePathLabelText = "Directory:";
            this.filePathTextBoxRegressionDirectory.FileTypes = ((Selmerel.Core.FileTypes)(32L));
            this.filePathTextBoxRegressionDirectory.FileUsage = Selmerel.Core.FileUsage.Read;
            this.filePathTextBoxRegressionDirectory.IsDirectory = true;
            this.filePathTextBoxRegressionDirectory.Location = new System.Drawing.Point(6, 19);
            this.filePathTextBoxRegressionDirectory.Name = "filePathTextBoxRegressionDirectory";
            this.filePathTextBoxRegressionDirectory.Size = new System.Drawing.Size(552, 64);
            this.filePathTextBoxRegressionDirectory.TabIndex = 0;
            // 
            // TestConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "TestConfigControl";
            this.Size = new System.Drawing.Size(777, 487);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private WindowsControls.FilePathTextBoxAndButtonWithCloudControl filePathTextBoxRegressionDirectory;
        private System.Windows.Forms.CheckBox checkBoxUseRandomData;
    }
}
