namespace Selmerel.WindowsControls
{
    partial class CloudActionProcessor
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        protected BitmapButton bitmapButtonCancel;

        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.bitmapButtonCancel = new Selmerel.WindowsControls.BitmapButton();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(3, 28);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(401, 23);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar1.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.bitmapButtonCancel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.progressBar1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 69.23077F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30.76923F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(407, 117);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // bitmapButtonCancel
            // 
            this.bitmapButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bitmapButtonCancel.AutoSize = true;
            this.bitmapButtonCancel.BackColor = System.Drawing.SystemColors.Window;
            this.bitmapButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bitmapButtonCancel.DisabledImage = "";
            this.bitmapButtonCancel.Image = "";
            this.bitmapButtonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bitmapButtonCancel.Location = new System.Drawing.Point(330, 87);
            this.bitmapButtonCancel.Margin = new System.Windows.Forms.Padding(7);
            this.bitmapButtonCancel.Name = "bitmapButtonCancel";
            this.bitmapButtonCancel.Size = new System.Drawing.Size(70, 23);
            this.bitmapButtonCancel.TabIndex = 31;
            this.bitmapButtonCancel.Text = "Cancel";
            this.bitmapButtonCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.bitmapButtonCancel.UseVisualStyleBackColor = false;
            this.bitmapButtonCancel.Click += new System.EventHandler(this.bitmapButtonCancel_Click);
            // 
            // CloudActionProcessor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(407, 117);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "CloudActionProcessor";
            this.Text = "Processing File Action...";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
