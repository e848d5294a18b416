namespace Selmerel.WindowsControls.ScheduleUI
{
    partial class HourlyScheduleControl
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
            this.comboBoxStartMinute = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.radioButtonEveryHour = new System.Windows.Forms.RadioButton();
            this.radioButtonOnlyInRange = new System.Windows.Forms.RadioButton();
            this.numericUpDownFromHour = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownToHours = new System.Windows.Forms.NumericUpDown();
            this.labelTo = new System.Windows.Forms.Label();
            this.groupBoxScope = new System.Windows.Forms.GroupBox();
            this.groupBoxFrequency = new System.Windows.Forms.GroupBox();
            this.numericUpDownInterval = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.radioButtonMultiple = new System.Windows.Forms.RadioButton();
            this.radioButtonOnce = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFromHour)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownToHours)).BeginInit();
            this.groupBoxScope.SuspendLayout();
            this.groupBoxFrequency.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownInterval)).BeginInit();
            this.SuspendLayout();
            // 
            // comboBoxStartMinute
            // 
            this.comboBoxStartMinute.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxStartMinute.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStartMinute.FormattingEnabled = true;
            this.comboBoxStartMinute.Location = new System.Drawing.Point(136, 15);
            this.comboBoxStartMinute.Name = "comboBoxStartMinute";
            this.comboBoxStartMinute.Size = new System.Drawing.Size(54, 21);
            this.comboBoxStartMinute.TabIndex = 12;
            this.comboBoxStartMinute.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Location = new System.Drawing.Point(196, 19);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(43, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "minutes";
            // 
            // radioButtonEveryHour
            // 
            this.radioButtonEveryHour.AutoSize = true;
            this.radioButtonEveryHour.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonEveryHour.Location = new System.Drawing.Point(17, 13);
            this.radioButtonEveryHour.Name = "radioButtonEveryHour";
            this.radioButtonEveryHour.Size = new System.Drawing.Size(131, 17);
            this.radioButtonEveryHour.TabIndex = 14;
            this.radioButtonEveryHour.TabStop = true;
            this.radioButtonEveryHour.Text = "No restriction on hours";
            this.radioButtonEveryHour.UseVisualStyleBackColor = false;
            this.radioButtonEveryHour.CheckedChanged += new System.EventHandler(this.radioButtonEveryHour_CheckedChanged);
            // 
            // radioButtonOnlyInRange
            // 
            this.radioButtonOnlyInRange.AutoSize = true;
            this.radioButtonOnlyInRange.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonOnlyInRange.Location = new System.Drawing.Point(17, 32);
            this.radioButtonOnlyInRange.Name = "radioButtonOnlyInRange";
            this.radioButtonOnlyInRange.Size = new System.Drawing.Size(140, 17);
            this.radioButtonOnlyInRange.TabIndex = 15;
            this.radioButtonOnlyInRange.TabStop = true;
            this.radioButtonOnlyInRange.Text = "Run only between hours";
            this.radioButtonOnlyInRange.UseVisualStyleBackColor = false;
            this.radioButtonOnlyInRange.CheckedChanged += new System.EventHandler(this.radioButtonOnlyInRange_CheckedChanged);
            // 
            // numericUpDownFromHour
            // 
            this.numericUpDownFromHour.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownFromHour.Location = new System.Drawing.Point(157, 30);
            this.numericUpDownFromHour.Maximum = new decimal(new int[] { 23, 0, 0, 0 });
            this.numericUpDownFromHour.Name = "numericUpDownFromHour";
            this.numericUpDownFromHour.Size = new System.Drawing.Size(42, 20);
            this.numericUpDownFromHour.TabIndex = 16;
            this.numericUpDownFromHour.ValueChanged += new System.EventHandler(this.numericUpDownFromHour_ValueChanged);
            // 
            // numericUpDownToHours
            // 
            this.numericUpDownToHours.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownToHours.Location = new System.Drawing.Point(218, 30);
            this.numericUpDownToHours.Maximum = new decimal(new int[] { 24, 0, 0, 0 });
            this.numericUpDownToHours.Name = "numericUpDownToHours";
            this.numericUpDownToHours.Size = new System.Drawing.Size(42, 20);
            this.numericUpDownToHours.TabIndex = 17;
            this.numericUpDownToHours.ValueChanged += new System.EventHandler(this.numericUpDownToHours_ValueChanged);
            // 
            // labelTo
            // 
            this.labelTo.AutoSize = true;
            this.labelTo.BackColor = System.Drawing.SystemColors.Window;
            this.labelTo.Location = new System.Drawing.Point(199, 34);
            this.labelTo.Name = "labelTo";
            this.labelTo.Size = new System.Drawing.Size(16, 13);
            this.labelTo.TabIndex = 18;
            this.labelTo.Text = "to";
            // 
            // groupBoxScope
            // 
            this.groupBoxScope.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxScope.Controls.Add(this.radioButtonEveryHour);
            this.groupBoxScope.Controls.Add(this.labelTo);
            this.groupBoxScope.Controls.Add(this.radioButtonOnlyInRange);
            this.groupBoxScope.Controls.Add(this.numericUpDownToHours);
            this.groupBoxScope.Controls.Add(this.numericUpDownFromHour);
            this.groupBoxScope.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxScope.Location = new System.Drawing.Point(0, 0);
            this.groupBoxScope.Name = "groupBoxScope";
            this.groupBoxScope.Size = new System.Drawing.Size(345, 59);
            this.groupBoxScope.TabIndex = 19;
            this.groupBoxScope.TabStop = false;
            this.groupBoxScope.Text = "Scope";
            // 
            // groupBoxFrequency
            // 
            this.groupBoxFrequency.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxFrequency.Controls.Add(this.numericUpDownInterval);
            this.groupBoxFrequency.Controls.Add(this.label3);
            this.groupBoxFrequency.Controls.Add(this.radioButtonMultiple);
            this.groupBoxFrequency.Controls.Add(this.radioButtonOnce);
            this.groupBoxFrequency.Controls.Add(this.comboBoxStartMinute);
            this.groupBoxFrequency.Controls.Add(this.label2);
            this.groupBoxFrequency.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxFrequency.Location = new System.Drawing.Point(0, 59);
            this.groupBoxFrequency.Name = "groupBoxFrequency";
            this.groupBoxFrequency.Size = new System.Drawing.Size(345, 79);
            this.groupBoxFrequency.TabIndex = 20;
            this.groupBoxFrequency.TabStop = false;
            this.groupBoxFrequency.Text = "Frequency details";
            // 
            // numericUpDownInterval
            // 
            this.numericUpDownInterval.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownInterval.Location = new System.Drawing.Point(240, 42);
            this.numericUpDownInterval.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.numericUpDownInterval.Name = "numericUpDownInterval";
            this.numericUpDownInterval.Size = new System.Drawing.Size(42, 20);
            this.numericUpDownInterval.TabIndex = 18;
            this.numericUpDownInterval.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.SystemColors.Window;
            this.label3.Location = new System.Drawing.Point(288, 44);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(43, 13);
            this.label3.TabIndex = 17;
            this.label3.Text = "minutes";
            // 
            // radioButtonMultiple
            // 
            this.radioButtonMultiple.AutoSize = true;
            this.radioButtonMultiple.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonMultiple.Location = new System.Drawing.Point(17, 42);
            this.radioButtonMultiple.Name = "radioButtonMultiple";
            this.radioButtonMultiple.Size = new System.Drawing.Size(217, 17);
            this.radioButtonMultiple.TabIndex = 15;
            this.radioButtonMultiple.TabStop = true;
            this.radioButtonMultiple.Text = "Multiple times every hour at an interval of";
            this.radioButtonMultiple.UseVisualStyleBackColor = false;
            this.radioButtonMultiple.CheckedChanged += new System.EventHandler(this.radioButtonMultiple_CheckedChanged);
            // 
            // radioButtonOnce
            // 
            this.radioButtonOnce.AutoSize = true;
            this.radioButtonOnce.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonOnce.Location = new System.Drawing.Point(17, 17);
            this.radioButtonOnce.Name = "radioButtonOnce";
            this.radioButtonOnce.Size = new System.Drawing.Size(119, 17);
            this.radioButtonOnce.TabIndex = 14;
            this.radioButtonOnce.TabStop = true;
            this.radioButtonOnce.Text = "Once every hour at ";
            this.radioButtonOnce.UseVisualStyleBackColor = false;
            this.radioButtonOnce.CheckedChanged += new System.EventHandler(this.radioButtonOnce_CheckedChanged);
            // 
            // HourlyScheduleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxFrequency);
            this.Controls.Add(this.groupBoxScope);
            this.Name = "HourlyScheduleControl";
            this.Size = new System.Drawing.Size(345, 151);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFromHour)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownToHours)).EndInit();
            this.groupBoxScope.ResumeLayout(false);
            this.groupBoxScope.PerformLayout();
            this.groupBoxFrequency.ResumeLayout(false);
            this.groupBoxFrequency.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownInterval)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ComboBox comboBoxStartMinute;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton radioButtonEveryHour;
        private System.Windows.Forms.RadioButton radioButtonOnlyInRange;
        private System.Windows.Forms.NumericUpDown numericUpDownFromHour;
        private System.Windows.Forms.NumericUpDown numericUpDownToHours;
        private System.Windows.Forms.Label labelTo;
        private System.Windows.Forms.GroupBox groupBoxScope;
        private System.Windows.Forms.GroupBox groupBoxFrequency;
        private System.Windows.Forms.NumericUpDown numericUpDownInterval;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RadioButton radioButtonMultiple;
        private System.Windows.Forms.RadioButton radioButtonOnce;
    }
}
