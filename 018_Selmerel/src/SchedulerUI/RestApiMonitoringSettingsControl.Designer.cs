namespace Selmerel.SchedulerUI
{
    partial class RestApiMonitoringSettingsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxApplication = new System.Windows.Forms.CheckBox();
            this.checkBoxLocation = new System.Windows.Forms.CheckBox();
            this.checkBoxRequestDateTime = new System.Windows.Forms.CheckBox();
            this.checkBoxNotFoundRate = new System.Windows.Forms.CheckBox();
            this.checkBoxServerErrorRate = new System.Windows.Forms.CheckBox();
            this.checkBoxTImeOutRate = new System.Windows.Forms.CheckBox();
            this.checkBoxRequestRate = new System.Windows.Forms.CheckBox();
            this.checkBoxResponseTime = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxApplication);
            this.groupBox1.Controls.Add(this.checkBoxLocation);
            this.groupBox1.Controls.Add(this.checkBoxRequestDateTime);
            this.groupBox1.Controls.Add(this.checkBoxNotFoundRate);
            this.groupBox1.Controls.Add(this.checkBoxServerErrorRate);
            this.groupBox1.Controls.Add(this.checkBoxTImeOutRate);
            this.groupBox1.Controls.Add(this.checkBoxRequestRate);
            this.groupBox1.Controls.Add(this.checkBoxResponseTime);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(609, 334);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // checkBoxApplication
            // 
            this.checkBoxApplication.AutoSize = true;
            this.checkBoxApplication.Location = new System.Drawing.Point(6, 180);
            this.checkBoxApplication.Name = "checkBoxApplication";
            this.checkBoxApplication.Size = new System.Drawing.Size(78, 17);
            this.checkBoxApplication.TabIndex = 7;
            this.checkBoxApplication.Text = "Application";
            this.checkBoxApplication.UseVisualStyleBackColor = true;
            // 
            // checkBoxLocation
            // 
            this.checkBoxLocation.AutoSize = true;
            this.checkBoxLocation.Location = new System.Drawing.Point(6, 157);
            this.checkBoxLocation.Name = "checkBoxLocation";
            this.checkBoxLocation.Size = new System.Drawing.Size(67, 17);
            this.checkBoxLocation.TabIndex = 6;
            this.checkBoxLocation.Text = "Location";
            this.checkBoxLocation.UseVisualStyleBackColor = true;
            // 
            // checkBoxRequestDateTime
            // 
            this.checkBoxRequestDateTime.AutoSize = true;
            this.checkBoxRequestDateTime.Location = new System.Drawing.Point(6, 134);
            this.checkBoxRequestDateTime.Name = "checkBoxRequestDateTime";
            this.checkBoxRequestDateTime.Size = new System.Drawing.Size(118, 17);
            this.checkBoxRequestDateTime.TabIndex = 5;
            this.checkBoxRequestDateTime.Text = "Request Date Time";
            this.checkBoxRequestDateTime.UseVisualStyleBackColor = true;
            // 
            // checkBoxNotFoundRate
            // 
            this.checkBoxNotFoundRate.AutoSize = true;
            this.checkBoxNotFoundRate.Location = new System.Drawing.Point(6, 111);
            this.checkBoxNotFoundRate.Name = "checkBoxNotFoundRate";
            this.checkBoxNotFoundRate.Size = new System.Drawing.Size(102, 17);
            this.checkBoxNotFoundRate.TabIndex = 4;
            this.checkBoxNotFoundRate.Text = "Not Found Rate";
            this.checkBoxNotFoundRate.UseVisualStyleBackColor = true;
            // 
            // checkBoxServerErrorRate
            // 
            this.checkBoxServerErrorRate.AutoSize = true;
            this.checkBoxServerErrorRate.Location = new System.Drawing.Point(6, 88);
            this.checkBoxServerErrorRate.Name = "checkBoxServerErrorRate";
            this.checkBoxServerErrorRate.Size = new System.Drawing.Size(108, 17);
            this.checkBoxServerErrorRate.TabIndex = 3;
            this.checkBoxServerErrorRate.Text = "Server Error Rate";
            this.checkBoxServerErrorRate.UseVisualStyleBackColor = true;
            // 
            // checkBoxTImeOutRate
            // 
            this.checkBoxTImeOutRate.AutoSize = true;
            this.checkBoxTImeOutRate.Location = new System.Drawing.Point(6, 65);
            this.checkBoxTImeOutRate.Name = "checkBoxTImeOutRate";
            this.checkBoxTImeOutRate.Size = new System.Drawing.Size(95, 17);
            this.checkBoxTImeOutRate.TabIndex = 2;
            this.checkBoxTImeOutRate.Text = "Time Out Rate";
            this.checkBoxTImeOutRate.UseVisualStyleBackColor = true;
            // 
            // checkBoxRequestRate
            // 
            this.checkBoxRequestRate.AutoSize = true;
            this.checkBoxRequestRate.Location = new System.Drawing.Point(6, 42);
            this.checkBoxRequestRate.Name = "checkBoxRequestRate";
            this.checkBoxRequestRate.Size = new System.Drawing.Size(92, 17);
            this.checkBoxRequestRate.TabIndex = 1;
            this.checkBoxRequestRate.Text = "Request Rate";
            this.checkBoxRequestRate.UseVisualStyleBackColor = true;
            // 
            // checkBoxResponseTime
            // 
            this.checkBoxResponseTime.AutoSize = true;
            this.checkBoxResponseTime.Location = new System.Drawing.Point(6, 19);
            this.checkBoxResponseTime.Name = "checkBoxResponseTime";
            this.checkBoxResponseTime.Size = new System.Drawing.Size(100, 17);
            this.checkBoxResponseTime.TabIndex = 0;
            this.checkBoxResponseTime.Text = "Response Time";
            this.checkBoxResponseTime.UseVisualStyleBackColor = true;
            // 
            // RestApiMonitoringSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "RestApiMonitoringSettingsControl";
            this.Size = new System.Drawing.Size(615, 542);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox checkBoxApplication;
        private System.Windows.Forms.CheckBox checkBoxLocation;
        private System.Windows.Forms.CheckBox checkBoxRequestDateTime;
        private System.Windows.Forms.CheckBox checkBoxNotFoundRate;
        private System.Windows.Forms.CheckBox checkBoxServerErrorRate;
        private System.Windows.Forms.CheckBox checkBoxTImeOutRate;
        private System.Windows.Forms.CheckBox checkBoxRequestRate;
        private System.Windows.Forms.CheckBox checkBoxResponseTime;
    }
}
