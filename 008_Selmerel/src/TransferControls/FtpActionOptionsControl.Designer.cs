namespace Selmerel.TransferControls
{
    partial class FtpActionOptionsControl
    {
        private System.ComponentModel.IContainer components = null;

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
            this.propertyGridOptions = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGridOptions
            // 
            this.propertyGridOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridOptions.Location = new System.Drawing.Point(0, 0);
            this.propertyGridOptions.Name = "propertyGridOptions";
            this.propertyGridOptions.Size = new System.Drawing.Size(150, 150);
            this.propertyGridOptions.TabIndex = 0;
            // 
            // FtpActionOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.propertyGridOptions);
            this.Name = "FtpActionOptionsControl";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PropertyGrid propertyGridOptions;
    }
}
