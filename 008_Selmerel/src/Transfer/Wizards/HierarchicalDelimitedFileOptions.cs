/*
 * Builds a panel with one file picker that opens tree definition files for reading, with a split
 * button placed inside the picker. The designer's English captions are then replaced with
 * localized text.
 */
using Selmerel.Core;
using System.Windows.Forms;
using Selmerel.DataTransfer.Wizards;
using Infragistics.Win.UltraWinToolbars;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
	public class HierarchicalDelimitedFileOptions : BaseUserControl
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox groupBox1;
		protected Selmerel.WindowsControls.FileTextBoxAndButton fileTextBoxWithButtonCopybook;
		private Selmerel.WindowsControls.SplitButton splitButton;

		public HierarchicalDelimitedFileOptions()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Runs the base localization first, then overwrites the group box caption and the picker's
        /// label with localized strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBox1.Text = Localizable.Controls.HierarchicalDelimitedFileOptions_groupBox1_Text;
            fileTextBoxWithButtonCopybook.FilePathLabelText = Localizable.Controls.HierarchicalDelimitedFileOptions_fileTextBoxWithButtonCopybook_FilePathLabelText;
        }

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
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HierarchicalDelimitedFileOptions));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.fileTextBoxWithButtonCopybook = new Selmerel.WindowsControls.FileTextBoxAndButton();
            this.splitButton = new Selmerel.WindowsControls.SplitButton(this.components);
            this.groupBox1.SuspendLayout();
            this.fileTextBoxWithButtonCopybook.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox1.Controls.Add(this.fileTextBoxWithButtonCopybook);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(587, 101);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Specify Path to Tree Definition File or Click on Button Arrow to Create a New File";
            // 
            // fileTextBoxWithButtonCopybook
            // 
            this.fileTextBoxWithButtonCopybook.AllowSkinning = true;
            this.fileTextBoxWithButtonCopybook.BackColor = System.Drawing.SystemColors.Window;
            this.fileTextBoxWithButtonCopybook.Controls.Add(this.splitButton);
            this.fileTextBoxWithButtonCopybook.FilePathLabelText = "File Path:";
            this.fileTextBoxWithButtonCopybook.FileTypes = Selmerel.Core.FileTypes.TreeDefinition;
            this.fileTextBoxWithButtonCopybook.FileUsage = Selmerel.Core.FileUsage.Read;
            this.fileTextBoxWithButtonCopybook.IsDirectory = false;
            this.fileTextBoxWithButtonCopybook.Location = new System.Drawing.Point(17, 35);
            this.fileTextBoxWithButtonCopybook.Name = "fileTextBoxWithButtonCopybook";
            this.fileTextBoxWithButtonCopybook.Size = new System.Drawing.Size(534, 26);
            this.fileTextBoxWithButtonCopybook.TabIndex = 14;
            // 
            // splitButton
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.BackwardDiagonal;
            this.splitButton.BackColor = System.Drawing.SystemColors.Window;
            appearance2.BorderColor = System.Drawing.Color.RoyalBlue;
            this.splitButton.Location = new System.Drawing.Point(496, 0);
            this.splitButton.Name = "splitButton";
            this.splitButton.Size = new System.Drawing.Size(36, 20);
            this.splitButton.TabIndex = 22;
            // 
            // HierarchicalDelimitedFileOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "HierarchicalDelimitedFileOptions";
            this.Size = new System.Drawing.Size(587, 101);
            this.groupBox1.ResumeLayout(false);
            this.fileTextBoxWithButtonCopybook.ResumeLayout(false);
            this.fileTextBoxWithButtonCopybook.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
