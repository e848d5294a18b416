namespace Selmerel.TransferControls
{
    using Selmerel.Localization;

    public class FileSystemActionDirectoryMoveControl : FileSystemActionInvolvingDestinationControl
    {
        private System.ComponentModel.IContainer components;

        public FileSystemActionDirectoryMoveControl()
        {
            InitializeComponent();

            groupBoxSource.Text = Localizable.Strings.SourceDirectorydirectoryToBeMoved;
            groupBoxDestination.Text = Localizable.Strings.DestinationDirectory;
            fileTextBoxAndButtonDestination.IsDirectory = true;
            fileTextBoxAndButtonSource.IsDirectory = true;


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
            this.SuspendLayout();
            // 
            // FileSystemActionDirectoryMoveControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FileSystemActionDirectoryMoveControl";
            this.Size = new System.Drawing.Size(360, 238);
            this.ResumeLayout(false);
        }
    }
}
