namespace Selmerel.WindowsControls
{
    partial class DropdownFilePath
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox comboBoxFilePath;
        private BitmapButton bitmapButtonBrowse;
        private System.Windows.Forms.Panel panel1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.comboBoxFilePath = new System.Windows.Forms.ComboBox();
            this.bitmapButtonBrowse = new BitmapButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // comboBoxFilePath
            // 
            this.comboBoxFilePath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                                           | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBoxFilePath.FormattingEnabled = true;
            this.comboBoxFilePath.Location = new System.Drawing.Point(3, 4);
            this.comboBoxFilePath.Name = "comboBoxFilePath";
            this.comboBoxFilePath.Size = new System.Drawing.Size(215, 21);
            this.comboBoxFilePath.TabIndex = 0;
            // 
            // bitmapButtonBrowse
            // 
            this.bitmapButtonBrowse.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.bitmapButtonBrowse.DisabledImage = null;
            this.bitmapButtonBrowse.Image = "FolderOpenIconStudio";
            this.bitmapButtonBrowse.Location = new System.Drawing.Point(224, 3);
            this.bitmapButtonBrowse.Name = "bitmapButtonBrowse";
            this.bitmapButtonBrowse.Size = new System.Drawing.Size(27, 23);
            this.bitmapButtonBrowse.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(254, 29);
            this.panel1.TabIndex = 2;
            // 
            // DropdownFilePath
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.panel1.Controls.Add(this.bitmapButtonBrowse);
            this.panel1.Controls.Add(this.comboBoxFilePath);
            this.Controls.Add(this.panel1);
            this.Name = "DropdownFilePath";
            this.Size = new System.Drawing.Size(254, 29);
            this.ResumeLayout(false);
        }
    }
}
