namespace Selmerel.TransferControls
{
    using Selmerel.Core;
    using Selmerel.Localization;
    using Selmerel.Transfer;
    using Selmerel.Transfer.Workflow;

    public class FileSystemActionDeleteFileControl : FileSystemActionFileActionControl
    {
        private System.ComponentModel.IContainer components;

        public FileSystemActionDeleteFileControl()
        {
            InitializeComponent();
           
            groupBoxSource.Text = Localizable.Strings.FileToDelete;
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
            this.groupBoxSource.SuspendLayout();
            this.SuspendLayout();
            // 
            // FileSystemActionDeleteFileControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FileSystemActionDeleteFileControl";
            this.groupBoxSource.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}
