namespace Selmerel.TransferControls
{
    using System.Drawing;
    using System.Windows.Forms;

    partial class VisualMonitorControl
    {
        private System.ComponentModel.IContainer components;

        private Label labelStatus;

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
            labelStatus = new Label();
            SuspendLayout();
            // 
            // labelStatus
            // 
            labelStatus.AutoSize  = true;
            labelStatus.BackColor = SystemColors.Window;
            labelStatus.Font      = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelStatus.ForeColor = SystemColors.ActiveCaption;
            labelStatus.Location  = new Point(4, 4);
            labelStatus.Name      = "labelStatus";
            labelStatus.Size      = new Size(0, 17);
            labelStatus.TabIndex  = 0;
            // 
            // VisualMonitorControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode       = AutoScaleMode.Font;
            Controls.Add(labelStatus);
            Name = "VisualMonitorControl";
            Size = new Size(670, 481);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
