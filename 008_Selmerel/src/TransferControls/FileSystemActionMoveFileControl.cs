/*
 * A destination-based editor whose destination picker selects a directory rather than a file, with
 * group titles for moving a file.
 */
using System.Windows.Forms;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public class FileSystemActionMoveFileControl : FileSystemActionInvolvingDestinationControl
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// IsDirectory is set after the base constructors have run, which replaces the false value
        /// from the inherited designer setup.
        /// </summary>
        public FileSystemActionMoveFileControl()
        {
            InitializeComponent();
            groupBoxSource.Text = Localizable.Strings.SourceFile1;
            groupBoxDestination.Text = Localizable.Strings.DestinationDirectory;
            fileTextBoxAndButtonDestination.IsDirectory = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            groupBoxDestination.SuspendLayout();
            groupBoxSource.SuspendLayout();
            SuspendLayout();
            // 
            // FileSystemActionMoveFileControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "FileSystemActionCopyFileControl";
            Controls.SetChildIndex(groupBoxSource, 0);
            Controls.SetChildIndex(groupBoxDestination, 0);
            groupBoxDestination.ResumeLayout(false);
            groupBoxSource.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
