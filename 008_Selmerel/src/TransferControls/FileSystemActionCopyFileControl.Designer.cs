namespace Selmerel.TransferControls
{
    using System;
    using System.Windows.Forms;
    using Selmerel.Localization;
    using Selmerel.Transfer;
    using Selmerel.Transfer.Workflow;

    public class FileSystemActionCopyFileControl : FileSystemActionInvolvingDestinationControl

    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox checkBoxErrorIfNoSourceFound;

        public FileSystemActionCopyFileControl()
        {
            InitializeComponent();

            groupBoxSource.Text = Localizable.Strings.SourceFile1;
            groupBoxDestination.Text = Localizable.Strings.DestinationDirectory;
            fileTextBoxAndButtonDestination.IsDirectory = true;
          

        }

        protected override void RefreshView()
        {
            base.RefreshView();
           
            checkBoxErrorIfNoSourceFound.Checked = Action.ErrorIfNoSourceFilesFound;
        }

        private void checkBoxErrorIfNoSourceFound_CheckedChanged(object sender, EventArgs e)
        {
            Action.ErrorIfNoSourceFilesFound = checkBoxErrorIfNoSourceFound.Checked;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            checkBoxErrorIfNoSourceFound.Text =
                Localizable.Controls.FileSystemActionCopyFileControl_checkBoxErrorIfNoSourceFound_Text;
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
            this.checkBoxErrorIfNoSourceFound = new System.Windows.Forms.CheckBox();
            this.groupBoxDestination.SuspendLayout();
            this.groupBoxSource.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxErrorIfNoSourceFound
            // 
            this.checkBoxErrorIfNoSourceFound.AutoEllipsis = true;
            this.checkBoxErrorIfNoSourceFound.Location = new System.Drawing.Point(10, 173);
            this.checkBoxErrorIfNoSourceFound.Name = "checkBoxErrorIfNoSourceFound";
            this.checkBoxErrorIfNoSourceFound.Size = new System.Drawing.Size(200, 17);
            this.checkBoxErrorIfNoSourceFound.TabIndex = 3;
            this.checkBoxErrorIfNoSourceFound.Text = "Raise Error if no Source Files Found";
            this.checkBoxErrorIfNoSourceFound.UseVisualStyleBackColor = true;
            this.checkBoxErrorIfNoSourceFound.CheckedChanged += new System.EventHandler(this.checkBoxErrorIfNoSourceFound_CheckedChanged);
            // 
            // FileSystemActionCopyFileControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxErrorIfNoSourceFound);
            this.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.Name = "FileSystemActionCopyFileControl";
            this.Controls.SetChildIndex(this.checkBoxErrorIfNoSourceFound, 0);
            this.Controls.SetChildIndex(this.groupBoxSource, 0);
            this.Controls.SetChildIndex(this.groupBoxDestination, 0);
            this.groupBoxDestination.ResumeLayout(false);
            this.groupBoxSource.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
