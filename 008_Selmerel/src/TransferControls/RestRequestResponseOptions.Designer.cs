namespace Selmerel.TransferControls
{
    partial class RestRequestResponseOptions
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBoxHeading;
        private System.Windows.Forms.Label labelRetryCount;
        private System.Windows.Forms.Label labelRetryDelay;
        private System.Windows.Forms.Label labelRequestDelay;
        private System.Windows.Forms.CheckBox checkBoxIgnoreCodes;
        private System.Windows.Forms.NumericUpDown numericUpDownRetryDelay;
        private System.Windows.Forms.NumericUpDown numericUpDownRetryCount;
        private System.Windows.Forms.NumericUpDown numericUpDownRequestDelay;
        private System.Windows.Forms.NumericUpDown numericUpDownDegree;
        private System.Windows.Forms.Label labelDegree;
        private System.Windows.Forms.CheckBox checkBoxUseParallelism;
        private System.Windows.Forms.CheckBox checkBoxContinueOnRetryFailure;
        private System.Windows.Forms.NumericUpDown numericUpDownTimout;
        private System.Windows.Forms.Label labelTimeout;
        private System.Windows.Forms.CheckBox checkBoxIncludeRawBytes;
        private System.Windows.Forms.CheckBox checkBoxIncludeResponseHeaders;
        private System.Windows.Forms.CheckBox checkBoxIncludeContentAsString;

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
            this.groupBoxHeading = new System.Windows.Forms.GroupBox();
            this.checkBoxIncludeRawBytes = new System.Windows.Forms.CheckBox();
            this.checkBoxIncludeResponseHeaders = new System.Windows.Forms.CheckBox();
            this.checkBoxIncludeContentAsString = new System.Windows.Forms.CheckBox();
            this.numericUpDownTimout = new System.Windows.Forms.NumericUpDown();
            this.labelTimeout = new System.Windows.Forms.Label();
            this.checkBoxContinueOnRetryFailure = new System.Windows.Forms.CheckBox();
            this.numericUpDownDegree = new System.Windows.Forms.NumericUpDown();
            this.labelDegree = new System.Windows.Forms.Label();
            this.checkBoxUseParallelism = new System.Windows.Forms.CheckBox();
            this.checkBoxIgnoreCodes = new System.Windows.Forms.CheckBox();
            this.numericUpDownRetryDelay = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownRetryCount = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownRequestDelay = new System.Windows.Forms.NumericUpDown();
            this.labelRetryCount = new System.Windows.Forms.Label();
            this.labelRetryDelay = new System.Windows.Forms.Label();
            this.labelRequestDelay = new System.Windows.Forms.Label();
            this.groupBoxHeading.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDegree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRetryDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRetryCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRequestDelay)).BeginInit();
            this.SuspendLayout();
            this.groupBoxHeading.Controls.Add((System.Windows.Forms.Control)this.checkBoxIncludeRawBytes);
            this.groupBoxHeading.Controls.Add((System.Windows.Forms.Control)this.checkBoxIncludeResponseHeaders);
            this.groupBoxHeading.Controls.Add((System.Windows.Forms.Control)this.checkBoxIncludeContentAsString);
            this.groupBoxHeading.Controls.Add((System.Windows.Forms.Control)this.numericUpDownTimout);
            this.groupBoxHeading.Controls.Add((System.Windows.Forms.Control)this.labelTimeout);
            this.groupBoxHeading.Controls.Add((System.Windows.Forms.Control)this.checkBoxContinueOnRetryFailure);
            this.groupBoxHeading.Controls.Add((System.Windows.Forms.Control)this.numericUpDownDegree);
            this.groupBoxHeading.Controls.Add((System.Windows.Forms.Control)this.labelDegree);
            this.groupBoxHeading.Controls.Add((System.Windows.Forms.Control)this.checkBoxUseParallelism);
            this.groupBoxHeading.Controls.Add((System.Windows.Forms.Control)this.checkBoxIgnoreCodes);
            this.groupBoxHeading.Controls.Add((System.Windows.Forms.Control)this.numericUpDownRetryDelay);
            this.groupBoxHeading.Controls.Add((System.Windows.Forms.Control)this.numericUpDownRetryCount);
            this.groupBoxHeading.Controls.Add((System.Windows.Forms.Control)this.numericUpDownRequestDelay);
            this.groupBoxHeading.Controls.Add((System.Windows.Forms.Control)this.labelRetryCount);
            this.groupBoxHeading.Controls.Add((System.Windows.Forms.Control)this.labelRetryDelay);
            this.groupBoxHeading.Controls.Add((System.Windows.Forms.Control)this.labelRequestDelay);
            this.groupBoxHeading.Location = new System.Drawing.Point(4, 0);
            this.groupBoxHeading.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxHeading.Name = "groupBoxHeading";
            this.groupBoxHeading.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxHeading.Size = new System.Drawing.Size(864, 394);
            this.groupBoxHeading.TabIndex = 0;
            this.groupBoxHeading.TabStop = false;
            this.groupBoxHeading.Text = "HTTP Request and Response Options (All in msec)";
            this.checkBoxIncludeRawBytes.AutoSize = true;
            this.checkBoxIncludeRawBytes.Location = new System.Drawing.Point(27, 347);
            this.checkBoxIncludeRawBytes.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIncludeRawBytes.Name = "checkBoxIncludeRawBytes";
            this.checkBoxIncludeRawBytes.Size = new System.Drawing.Size(145, 21);
            this.checkBoxIncludeRawBytes.TabIndex = 17;
            this.checkBoxIncludeRawBytes.Text = "Include Raw Bytes";
            this.checkBoxIncludeRawBytes.UseVisualStyleBackColor = true;
            this.checkBoxIncludeRawBytes.CheckedChanged += new System.EventHandler(this.checkBoxIncludeRawBytes_CheckedChanged);
            this.checkBoxIncludeResponseHeaders.AutoSize = true;
            this.checkBoxIncludeResponseHeaders.Location = new System.Drawing.Point(27, 319);
            this.checkBoxIncludeResponseHeaders.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIncludeResponseHeaders.Name = "checkBoxIncludeResponseHeaders";
            this.checkBoxIncludeResponseHeaders.Size = new System.Drawing.Size(201, 21);
            this.checkBoxIncludeResponseHeaders.TabIndex = 16;
            this.checkBoxIncludeResponseHeaders.Text = "Include Response Headers";
            this.checkBoxIncludeResponseHeaders.UseVisualStyleBackColor = true;
            this.checkBoxIncludeResponseHeaders.CheckedChanged += new System.EventHandler(this.checkBoxIncludeResponseHeaders_CheckedChanged);
            this.checkBoxIncludeContentAsString.AutoSize = true;
            this.checkBoxIncludeContentAsString.Location = new System.Drawing.Point(27, 290);
            this.checkBoxIncludeContentAsString.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIncludeContentAsString.Name = "checkBoxIncludeContentAsString";
            this.checkBoxIncludeContentAsString.Size = new System.Drawing.Size(188, 21);
            this.checkBoxIncludeContentAsString.TabIndex = 15;
            this.checkBoxIncludeContentAsString.Text = "Include Content as String";
            this.checkBoxIncludeContentAsString.UseVisualStyleBackColor = true;
            this.checkBoxIncludeContentAsString.CheckedChanged += new System.EventHandler(this.checkBoxIncludeContentAsString_CheckedChanged);
            this.numericUpDownTimout.Location = new System.Drawing.Point(137, 122);
            this.numericUpDownTimout.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownTimout.Maximum = new decimal(new int[4]
            {
                99999999,
                0,
                0,
                0
            });
            this.numericUpDownTimout.Name = "numericUpDownTimout";
            this.numericUpDownTimout.Size = new System.Drawing.Size(158, 22);
            this.numericUpDownTimout.TabIndex = 14;
            this.numericUpDownTimout.ValueChanged += new System.EventHandler(this.numericUpDownTimout_ValueChanged);
            this.labelTimeout.AutoSize = true;
            this.labelTimeout.Location = new System.Drawing.Point(23, 124);
            this.labelTimeout.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelTimeout.Name = "labelTimeout";
            this.labelTimeout.Size = new System.Drawing.Size(63, 17);
            this.labelTimeout.TabIndex = 13;
            this.labelTimeout.Text = "Timeout:";
            this.checkBoxContinueOnRetryFailure.AutoSize = true;
            this.checkBoxContinueOnRetryFailure.Location = new System.Drawing.Point(27, 201);
            this.checkBoxContinueOnRetryFailure.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxContinueOnRetryFailure.Name = "checkBoxContinueOnRetryFailure";
            this.checkBoxContinueOnRetryFailure.Size = new System.Drawing.Size(191, 21);
            this.checkBoxContinueOnRetryFailure.TabIndex = 12;
            this.checkBoxContinueOnRetryFailure.Text = "Continue on Retry Failure";
            this.checkBoxContinueOnRetryFailure.UseVisualStyleBackColor = true;
            this.checkBoxContinueOnRetryFailure.CheckedChanged += new System.EventHandler(this.checkBoxContinueOnRetryFailure_CheckedChanged);
            this.numericUpDownDegree.Location = new System.Drawing.Point(199, 256);
            this.numericUpDownDegree.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownDegree.Maximum = new decimal(new int[4]
            {
                999999,
                0,
                0,
                0
            });
            this.numericUpDownDegree.Minimum = new decimal(new int[4]
            {
                1,
                0,
                0,
                0
            });
            this.numericUpDownDegree.Name = "numericUpDownDegree";
            this.numericUpDownDegree.Size = new System.Drawing.Size(96, 22);
            this.numericUpDownDegree.TabIndex = 11;
            this.numericUpDownDegree.Value = new decimal(new int[4]
            {
                1,
                0,
                0,
                0
            });
            this.numericUpDownDegree.ValueChanged += new System.EventHandler(this.numericUpDownDegree_ValueChanged);
            this.labelDegree.AutoSize = true;
            this.labelDegree.Location = new System.Drawing.Point(49, 258);
            this.labelDegree.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelDegree.Name = "labelDegree";
            this.labelDegree.Size = new System.Drawing.Size(143, 17);
            this.labelDegree.TabIndex = 10;
            this.labelDegree.Text = "Degree of Parallelism";
            this.checkBoxUseParallelism.AutoSize = true;
            this.checkBoxUseParallelism.Location = new System.Drawing.Point(27, 229);
            this.checkBoxUseParallelism.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxUseParallelism.Name = "checkBoxUseParallelism";
            this.checkBoxUseParallelism.Size = new System.Drawing.Size(127, 21);
            this.checkBoxUseParallelism.TabIndex = 9;
            this.checkBoxUseParallelism.Text = "Use Parallelism";
            this.checkBoxUseParallelism.UseVisualStyleBackColor = true;
            this.checkBoxUseParallelism.CheckedChanged += new System.EventHandler(this.checkBoxUseParallelism_CheckedChanged);
            this.checkBoxIgnoreCodes.AutoSize = true;
            this.checkBoxIgnoreCodes.Location = new System.Drawing.Point(27, 172);
            this.checkBoxIgnoreCodes.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIgnoreCodes.Name = "checkBoxIgnoreCodes";
            this.checkBoxIgnoreCodes.Size = new System.Drawing.Size(199, 21);
            this.checkBoxIgnoreCodes.TabIndex = 8;
            this.checkBoxIgnoreCodes.Text = "Ignore HTTP Status Codes";
            this.checkBoxIgnoreCodes.UseVisualStyleBackColor = true;
            this.checkBoxIgnoreCodes.CheckedChanged += new System.EventHandler(this.checkBoxIgnoreCodes_CheckedChanged);
            this.numericUpDownRetryDelay.Location = new System.Drawing.Point(137, 90);
            this.numericUpDownRetryDelay.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownRetryDelay.Maximum = new decimal(new int[4]
            {
                999999,
                0,
                0,
                0
            });
            this.numericUpDownRetryDelay.Name = "numericUpDownRetryDelay";
            this.numericUpDownRetryDelay.Size = new System.Drawing.Size(158, 22);
            this.numericUpDownRetryDelay.TabIndex = 7;
            this.numericUpDownRetryDelay.ValueChanged += new System.EventHandler(this.numericUpDownRetryDelay_ValueChanged);
            this.numericUpDownRetryCount.Location = new System.Drawing.Point(137, 58);
            this.numericUpDownRetryCount.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownRetryCount.Maximum = new decimal(new int[4]
            {
                999999,
                0,
                0,
                0
            });
            this.numericUpDownRetryCount.Name = "numericUpDownRetryCount";
            this.numericUpDownRetryCount.Size = new System.Drawing.Size(158, 22);
            this.numericUpDownRetryCount.TabIndex = 6;
            this.numericUpDownRetryCount.ValueChanged += new System.EventHandler(this.numericUpDownRetryCount_ValueChanged);
            this.numericUpDownRequestDelay.Location = new System.Drawing.Point(137, 26);
            this.numericUpDownRequestDelay.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownRequestDelay.Maximum = new decimal(new int[4]
            {
                999999,
                0,
                0,
                0
            });
            this.numericUpDownRequestDelay.Name = "numericUpDownRequestDelay";
            this.numericUpDownRequestDelay.Size = new System.Drawing.Size(158, 22);
            this.numericUpDownRequestDelay.TabIndex = 5;
            this.numericUpDownRequestDelay.ValueChanged += new System.EventHandler(this.numericUpDownRequestDelay_ValueChanged);
            this.labelRetryCount.AutoSize = true;
            this.labelRetryCount.Location = new System.Drawing.Point(23, 60);
            this.labelRetryCount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelRetryCount.Name = "labelRetryCount";
            this.labelRetryCount.Size = new System.Drawing.Size(87, 17);
            this.labelRetryCount.TabIndex = 3;
            this.labelRetryCount.Text = "Retry Count:";
            this.labelRetryDelay.AutoSize = true;
            this.labelRetryDelay.Location = new System.Drawing.Point(23, 92);
            this.labelRetryDelay.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelRetryDelay.Name = "labelRetryDelay";
            this.labelRetryDelay.Size = new System.Drawing.Size(86, 17);
            this.labelRetryDelay.TabIndex = 2;
            this.labelRetryDelay.Text = "Retry Delay:";
            this.labelRequestDelay.AutoSize = true;
            this.labelRequestDelay.Location = new System.Drawing.Point(23, 28);
            this.labelRequestDelay.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelRequestDelay.Name = "labelRequestDelay";
            this.labelRequestDelay.Size = new System.Drawing.Size(105, 17);
            this.labelRequestDelay.TabIndex = 1;
            this.labelRequestDelay.Text = "Request Delay:";
            this.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add((System.Windows.Forms.Control)this.groupBoxHeading);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "RestRequestResponseOptions";
            this.Size = new System.Drawing.Size(890, 436);
            this.groupBoxHeading.ResumeLayout(false);
            this.groupBoxHeading.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDegree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRetryDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRetryCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRequestDelay)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
