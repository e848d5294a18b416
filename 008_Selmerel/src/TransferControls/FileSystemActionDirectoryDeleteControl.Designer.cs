namespace Selmerel.TransferControls
{
    using Selmerel.Localization;

    public class FileSystemActionDirectoryDeleteControl : FileSystemActionFileActionControl
    {
        private System.ComponentModel.IContainer components;

        public FileSystemActionDirectoryDeleteControl()
        {
            InitializeComponent();

            groupBoxSource.Text = Localizable.Strings.DirectoryToDelete;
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
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
