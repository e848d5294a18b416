using System.Drawing;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    partial class FilePathTextBoxAndButtonControl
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
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Boilerplate Code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.splitButton = new Selmerel.WindowsControls.SplitButton(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.textBoxFilePath = new System.Windows.Forms.TextBox();
            this.labelUncPath = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitButton
            // 
            this.splitButton.AllowSkinning = true;
            this.splitButton.ApplyControlFormatting = false;
            this.splitButton.AutoScroll = true;
            this.splitButton.BackColor = System.Drawing.SystemColors.Window;
            this.splitButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitButton.Location = new System.Drawing.Point(717, 0);
            this.splitButton.Margin = new System.Windows.Forms.Padding(0);
            this.splitButton.Name = "splitButton";
            this.splitButton.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.splitButton.Size = new System.Drawing.Size(36, 20);
            this.splitButton.TabIndex = 22;
            this.toolTip.SetToolTip(this.splitButton, "Select File");
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.textBoxFilePath);
            this.panel2.Controls.Add(this.splitButton);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(753, 20);
            this.panel2.TabIndex = 25;
            // 
            // textBoxFilePath
            // 
            this.textBoxFilePath.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.textBoxFilePath.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.textBoxFilePath.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxFilePath.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxFilePath.Location = new System.Drawing.Point(0, 0);
            this.textBoxFilePath.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxFilePath.Multiline = true;
            this.textBoxFilePath.Name = "textBoxFilePath";
            this.textBoxFilePath.Size = new System.Drawing.Size(717, 20);
            this.textBoxFilePath.TabIndex = 18;
            this.textBoxFilePath.WordWrap = false;
            // 
            // labelUncPath
            // 
            this.labelUncPath.BackColor = System.Drawing.SystemColors.Window;
            this.labelUncPath.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelUncPath.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.labelUncPath.Location = new System.Drawing.Point(0, 0);
            this.labelUncPath.Margin = new System.Windows.Forms.Padding(0);
            this.labelUncPath.Name = "labelUncPath";
            this.labelUncPath.Size = new System.Drawing.Size(753, 16);
            this.labelUncPath.TabIndex = 21;
            this.labelUncPath.Text = "...";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelUncPath);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 20);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(753, 20);
            this.panel1.TabIndex = 26;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.panel1);
            this.panel3.Controls.Add(this.panel2);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(753, 40);
            this.panel3.TabIndex = 27;
            // 
            // FilePathTextBoxAndButtonControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = false;
            this.Controls.Add(this.panel3);
            this.Name = "FilePathTextBoxAndButtonControl";
            this.Size = new System.Drawing.Size(753, 40);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Panel panel2;
        public System.Windows.Forms.Label labelUncPath;
        protected SplitButton splitButton;
        private System.Windows.Forms.Panel panel1;
        public System.Windows.Forms.TextBox textBoxFilePath;
        private System.Windows.Forms.Panel panel3;
    }
}
