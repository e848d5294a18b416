namespace Selmerel.WindowsControls.ScheduleUI
{
    partial class WeeklyScheduleControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.dtpStartTime = new SelmerelDateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbSunday = new System.Windows.Forms.CheckBox();
            this.cbSaturday = new System.Windows.Forms.CheckBox();
            this.cbFriday = new System.Windows.Forms.CheckBox();
            this.cbThursday = new System.Windows.Forms.CheckBox();
            this.cbWednesday = new System.Windows.Forms.CheckBox();
            this.cbTuesday = new System.Windows.Forms.CheckBox();
            this.cbMonday = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dtpStartTime
            // 
            this.dtpStartTime.CustomFormat = "HH:MM:SS";
            this.dtpStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtpStartTime.Location = new System.Drawing.Point(115, 9);
            this.dtpStartTime.Margin = new System.Windows.Forms.Padding(4);
            this.dtpStartTime.Name = "dtpStartTime";
            this.dtpStartTime.ShowUpDown = true;
            this.dtpStartTime.Size = new System.Drawing.Size(145, 22);
            this.dtpStartTime.TabIndex = 15;
            this.dtpStartTime.ValueChanged += new System.EventHandler(this.dtpStartTime_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.Location = new System.Drawing.Point(4, 14);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(103, 21);
            this.label2.TabIndex = 14;
            this.label2.Text = "&Start at";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbSunday);
            this.groupBox1.Controls.Add(this.cbSaturday);
            this.groupBox1.Controls.Add(this.cbFriday);
            this.groupBox1.Controls.Add(this.cbThursday);
            this.groupBox1.Controls.Add(this.cbWednesday);
            this.groupBox1.Controls.Add(this.cbTuesday);
            this.groupBox1.Controls.Add(this.cbMonday);
            this.groupBox1.Location = new System.Drawing.Point(8, 50);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(393, 183);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Select days of week when the task is run";
            this.groupBox1.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // cbSunday
            // 
            this.cbSunday.AutoSize = true;
            this.cbSunday.Location = new System.Drawing.Point(181, 97);
            this.cbSunday.Margin = new System.Windows.Forms.Padding(4);
            this.cbSunday.Name = "cbSunday";
            this.cbSunday.Size = new System.Drawing.Size(78, 21);
            this.cbSunday.TabIndex = 6;
            this.cbSunday.Text = "S&unday";
            this.cbSunday.UseVisualStyleBackColor = false;
            this.cbSunday.CheckedChanged += new System.EventHandler(this.cbSunday_CheckedChanged);
            // 
            // cbSaturday
            // 
            this.cbSaturday.AutoSize = true;
            this.cbSaturday.Location = new System.Drawing.Point(183, 68);
            this.cbSaturday.Margin = new System.Windows.Forms.Padding(4);
            this.cbSaturday.Name = "cbSaturday";
            this.cbSaturday.Size = new System.Drawing.Size(87, 21);
            this.cbSaturday.TabIndex = 5;
            this.cbSaturday.Text = "&Saturday";
            this.cbSaturday.UseVisualStyleBackColor = false;
            this.cbSaturday.CheckedChanged += new System.EventHandler(this.cbSaturday_CheckedChanged);
            // 
            // cbFriday
            // 
            this.cbFriday.AutoSize = true;
            this.cbFriday.Location = new System.Drawing.Point(183, 38);
            this.cbFriday.Margin = new System.Windows.Forms.Padding(4);
            this.cbFriday.Name = "cbFriday";
            this.cbFriday.Size = new System.Drawing.Size(69, 21);
            this.cbFriday.TabIndex = 4;
            this.cbFriday.Text = "&Friday";
            this.cbFriday.UseVisualStyleBackColor = false;
            this.cbFriday.CheckedChanged += new System.EventHandler(this.cbFriday_CheckedChanged);
            // 
            // cbThursday
            // 
            this.cbThursday.AutoSize = true;
            this.cbThursday.Location = new System.Drawing.Point(9, 127);
            this.cbThursday.Margin = new System.Windows.Forms.Padding(4);
            this.cbThursday.Name = "cbThursday";
            this.cbThursday.Size = new System.Drawing.Size(90, 21);
            this.cbThursday.TabIndex = 3;
            this.cbThursday.Text = "T&hursday";
            this.cbThursday.UseVisualStyleBackColor = false;
            this.cbThursday.CheckedChanged += new System.EventHandler(this.cbThursday_CheckedChanged);
            // 
            // cbWednesday
            // 
            this.cbWednesday.AutoSize = true;
            this.cbWednesday.Location = new System.Drawing.Point(9, 97);
            this.cbWednesday.Margin = new System.Windows.Forms.Padding(4);
            this.cbWednesday.Name = "cbWednesday";
            this.cbWednesday.Size = new System.Drawing.Size(105, 21);
            this.cbWednesday.TabIndex = 2;
            this.cbWednesday.Text = "&Wednesday";
            this.cbWednesday.UseVisualStyleBackColor = false;
            this.cbWednesday.CheckedChanged += new System.EventHandler(this.cbWednesday_CheckedChanged);
            // 
            // cbTuesday
            // 
            this.cbTuesday.AutoSize = true;
            this.cbTuesday.Location = new System.Drawing.Point(9, 68);
            this.cbTuesday.Margin = new System.Windows.Forms.Padding(4);
            this.cbTuesday.Name = "cbTuesday";
            this.cbTuesday.Size = new System.Drawing.Size(85, 21);
            this.cbTuesday.TabIndex = 1;
            this.cbTuesday.Text = "&Tuesday";
            this.cbTuesday.UseVisualStyleBackColor = false;
            this.cbTuesday.CheckedChanged += new System.EventHandler(this.cbTuesday_CheckedChanged);
            // 
            // cbMonday
            // 
            this.cbMonday.AutoSize = true;
            this.cbMonday.Location = new System.Drawing.Point(9, 38);
            this.cbMonday.Margin = new System.Windows.Forms.Padding(4);
            this.cbMonday.Name = "cbMonday";
            this.cbMonday.Size = new System.Drawing.Size(80, 21);
            this.cbMonday.TabIndex = 0;
            this.cbMonday.Text = "&Monday";
            this.cbMonday.UseVisualStyleBackColor = true;
            this.cbMonday.CheckedChanged += new System.EventHandler(this.cbMonday_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Controls.Add(this.dtpStartTime);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Size = new System.Drawing.Size(584, 43);
            this.panel1.TabIndex = 17;
            // 
            // WeeklyScheduleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "WeeklyScheduleControl";
            this.Size = new System.Drawing.Size(584, 290);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private SelmerelDateTimePicker dtpStartTime;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox cbSunday;
        private System.Windows.Forms.CheckBox cbSaturday;
        private System.Windows.Forms.CheckBox cbFriday;
        private System.Windows.Forms.CheckBox cbThursday;
        private System.Windows.Forms.CheckBox cbWednesday;
        private System.Windows.Forms.CheckBox cbTuesday;
        private System.Windows.Forms.CheckBox cbMonday;
        private System.Windows.Forms.Panel panel1;
    }
}
