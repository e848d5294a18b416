namespace Selmerel.WindowsControls
{
    partial class ApiPaginationOffsetControl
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
            this.labelLimit = new System.Windows.Forms.Label();
            this.numericUpDownLimit = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownNoOfPages = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownInitialOffset = new System.Windows.Forms.NumericUpDown();
            this.labelNumberOfPages = new System.Windows.Forms.Label();
            this.labelInitialOffset = new System.Windows.Forms.Label();
            this.labelLimitParameter = new System.Windows.Forms.Label();
            this.labelOffsetParameter = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxOffsetParameter = new System.Windows.Forms.ComboBox();
            this.comboBoxLimitParameter = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNoOfPages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownInitialOffset)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelLimit
            // 
            this.labelLimit.AutoSize = true;
            this.labelLimit.Location = new System.Drawing.Point(25, 59);
            this.labelLimit.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelLimit.Name = "labelLimit";
            this.labelLimit.Size = new System.Drawing.Size(41, 17);
            this.labelLimit.TabIndex = 14;
            this.labelLimit.Text = "Limit:";
            // 
            // numericUpDownLimit
            // 
            this.numericUpDownLimit.Location = new System.Drawing.Point(200, 57);
            this.numericUpDownLimit.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownLimit.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numericUpDownLimit.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownLimit.Name = "numericUpDownLimit";
            this.numericUpDownLimit.Size = new System.Drawing.Size(169, 22);
            this.numericUpDownLimit.TabIndex = 13;
            this.numericUpDownLimit.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownLimit.ValueChanged += new System.EventHandler(this.numericUpDownLimit_ValueChanged);
            // 
            // numericUpDownNoOfPages
            // 
            this.numericUpDownNoOfPages.Location = new System.Drawing.Point(200, 88);
            this.numericUpDownNoOfPages.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownNoOfPages.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numericUpDownNoOfPages.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownNoOfPages.Name = "numericUpDownNoOfPages";
            this.numericUpDownNoOfPages.Size = new System.Drawing.Size(169, 22);
            this.numericUpDownNoOfPages.TabIndex = 15;
            this.numericUpDownNoOfPages.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownNoOfPages.ValueChanged += new System.EventHandler(this.numericUpDownNoOfPages_ValueChanged);
            // 
            // numericUpDownInitialOffset
            // 
            this.numericUpDownInitialOffset.Location = new System.Drawing.Point(200, 26);
            this.numericUpDownInitialOffset.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownInitialOffset.Maximum = new decimal(new int[] { 300000, 0, 0, 0 });
            this.numericUpDownInitialOffset.Name = "numericUpDownInitialOffset";
            this.numericUpDownInitialOffset.Size = new System.Drawing.Size(169, 22);
            this.numericUpDownInitialOffset.TabIndex = 10;
            this.numericUpDownInitialOffset.ValueChanged += new System.EventHandler(this.numericUpDownInitialOffset_ValueChanged);
            // 
            // labelNumberOfPages
            // 
            this.labelNumberOfPages.AutoSize = true;
            this.labelNumberOfPages.Location = new System.Drawing.Point(25, 90);
            this.labelNumberOfPages.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelNumberOfPages.Name = "labelNumberOfPages";
            this.labelNumberOfPages.Size = new System.Drawing.Size(122, 17);
            this.labelNumberOfPages.TabIndex = 9;
            this.labelNumberOfPages.Text = "Number of Pages:";
            // 
            // labelInitialOffset
            // 
            this.labelInitialOffset.AutoSize = true;
            this.labelInitialOffset.Location = new System.Drawing.Point(25, 28);
            this.labelInitialOffset.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelInitialOffset.Name = "labelInitialOffset";
            this.labelInitialOffset.Size = new System.Drawing.Size(86, 17);
            this.labelInitialOffset.TabIndex = 8;
            this.labelInitialOffset.Text = "Initial Offset:";
            // 
            // labelLimitParameter
            // 
            this.labelLimitParameter.AutoSize = true;
            this.labelLimitParameter.Location = new System.Drawing.Point(25, 158);
            this.labelLimitParameter.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelLimitParameter.Name = "labelLimitParameter";
            this.labelLimitParameter.Size = new System.Drawing.Size(111, 17);
            this.labelLimitParameter.TabIndex = 15;
            this.labelLimitParameter.Text = "Limit Parameter:";
            // 
            // labelOffsetParameter
            // 
            this.labelOffsetParameter.AutoSize = true;
            this.labelOffsetParameter.Location = new System.Drawing.Point(25, 123);
            this.labelOffsetParameter.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffsetParameter.Name = "labelOffsetParameter";
            this.labelOffsetParameter.Size = new System.Drawing.Size(120, 17);
            this.labelOffsetParameter.TabIndex = 16;
            this.labelOffsetParameter.Text = "Offset Parameter:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.comboBoxOffsetParameter);
            this.groupBox1.Controls.Add(this.comboBoxLimitParameter);
            this.groupBox1.Controls.Add(this.labelInitialOffset);
            this.groupBox1.Controls.Add(this.numericUpDownNoOfPages);
            this.groupBox1.Controls.Add(this.labelNumberOfPages);
            this.groupBox1.Controls.Add(this.numericUpDownInitialOffset);
            this.groupBox1.Controls.Add(this.labelLimitParameter);
            this.groupBox1.Controls.Add(this.labelOffsetParameter);
            this.groupBox1.Controls.Add(this.labelLimit);
            this.groupBox1.Controls.Add(this.numericUpDownLimit);
            this.groupBox1.Location = new System.Drawing.Point(4, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(933, 258);
            this.groupBox1.TabIndex = 23;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Pagination Setup";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(197, 195);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(405, 17);
            this.label1.TabIndex = 25;
            this.label1.Text = "*Specify Offset and Limit parameters in the Parameters screen.";
            // 
            // comboBoxOffsetParameter
            // 
            this.comboBoxOffsetParameter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOffsetParameter.FormattingEnabled = true;
            this.comboBoxOffsetParameter.Location = new System.Drawing.Point(200, 120);
            this.comboBoxOffsetParameter.Name = "comboBoxOffsetParameter";
            this.comboBoxOffsetParameter.Size = new System.Drawing.Size(169, 24);
            this.comboBoxOffsetParameter.TabIndex = 24;
            // 
            // comboBoxLimitParameter
            // 
            this.comboBoxLimitParameter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLimitParameter.FormattingEnabled = true;
            this.comboBoxLimitParameter.Location = new System.Drawing.Point(200, 155);
            this.comboBoxLimitParameter.Name = "comboBoxLimitParameter";
            this.comboBoxLimitParameter.Size = new System.Drawing.Size(169, 24);
            this.comboBoxLimitParameter.TabIndex = 23;
            // 
            // ApiPaginationOffsetControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ApiPaginationOffsetControl";
            this.Size = new System.Drawing.Size(953, 356);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNoOfPages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownInitialOffset)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label labelLimit;
        private System.Windows.Forms.NumericUpDown numericUpDownLimit;
        private System.Windows.Forms.NumericUpDown numericUpDownNoOfPages;
        private System.Windows.Forms.NumericUpDown numericUpDownInitialOffset;
        private System.Windows.Forms.Label labelNumberOfPages;
        private System.Windows.Forms.Label labelInitialOffset;
        private System.Windows.Forms.Label labelLimitParameter;
        private System.Windows.Forms.Label labelOffsetParameter;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox comboBoxOffsetParameter;
        private System.Windows.Forms.ComboBox comboBoxLimitParameter;
        private System.Windows.Forms.Label label1;
    }
}
