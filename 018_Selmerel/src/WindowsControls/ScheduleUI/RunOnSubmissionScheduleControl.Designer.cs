namespace Selmerel.WindowsControls.ScheduleUI
{
    partial class RunOnSubmissionScheduleControl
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
            this.groupBoxApiInformation = new System.Windows.Forms.GroupBox();
            this.textBoxApiPassword = new System.Windows.Forms.TextBox();
            this.textBoxApiUserName = new System.Windows.Forms.TextBox();
            this.textBoxApiUrl = new System.Windows.Forms.TextBox();
            this.labelApiPassword = new System.Windows.Forms.Label();
            this.labelApiUserName = new System.Windows.Forms.Label();
            this.labelApiUrl = new System.Windows.Forms.Label();
            this.groupBoxFilter = new System.Windows.Forms.GroupBox();
            this.comboBoxOrganization = new System.Windows.Forms.ComboBox();
            this.labelOrganization = new System.Windows.Forms.Label();
            this.groupBoxApiInformation.SuspendLayout();
            this.groupBoxFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxApiInformation
            // 
            this.groupBoxApiInformation.Controls.Add(this.textBoxApiPassword);
            this.groupBoxApiInformation.Controls.Add(this.textBoxApiUserName);
            this.groupBoxApiInformation.Controls.Add(this.textBoxApiUrl);
            this.groupBoxApiInformation.Controls.Add(this.labelApiPassword);
            this.groupBoxApiInformation.Controls.Add(this.labelApiUserName);
            this.groupBoxApiInformation.Controls.Add(this.labelApiUrl);
            this.groupBoxApiInformation.Location = new System.Drawing.Point(4, 4);
            this.groupBoxApiInformation.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBoxApiInformation.Name = "groupBoxApiInformation";
            this.groupBoxApiInformation.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBoxApiInformation.Size = new System.Drawing.Size(597, 123);
            this.groupBoxApiInformation.TabIndex = 0;
            this.groupBoxApiInformation.TabStop = false;
            this.groupBoxApiInformation.Text = "Api Information";
            // 
            // textBoxApiPassword
            // 
            this.textBoxApiPassword.Location = new System.Drawing.Point(137, 80);
            this.textBoxApiPassword.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.textBoxApiPassword.Name = "textBoxApiPassword";
            this.textBoxApiPassword.PasswordChar = '*';
            this.textBoxApiPassword.Size = new System.Drawing.Size(447, 22);
            this.textBoxApiPassword.TabIndex = 5;
            // 
            // textBoxApiUserName
            // 
            this.textBoxApiUserName.Location = new System.Drawing.Point(137, 48);
            this.textBoxApiUserName.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.textBoxApiUserName.Name = "textBoxApiUserName";
            this.textBoxApiUserName.Size = new System.Drawing.Size(447, 22);
            this.textBoxApiUserName.TabIndex = 4;
            // 
            // textBoxApiUrl
            // 
            this.textBoxApiUrl.Location = new System.Drawing.Point(137, 11);
            this.textBoxApiUrl.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.textBoxApiUrl.Name = "textBoxApiUrl";
            this.textBoxApiUrl.Size = new System.Drawing.Size(447, 22);
            this.textBoxApiUrl.TabIndex = 3;
            // 
            // labelApiPassword
            // 
            this.labelApiPassword.AutoEllipsis = true;
            this.labelApiPassword.Location = new System.Drawing.Point(8, 80);
            this.labelApiPassword.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelApiPassword.Name = "labelApiPassword";
            this.labelApiPassword.Size = new System.Drawing.Size(119, 21);
            this.labelApiPassword.TabIndex = 2;
            this.labelApiPassword.Text = "Password:";
            // 
            // labelApiUserName
            // 
            this.labelApiUserName.AutoEllipsis = true;
            this.labelApiUserName.Location = new System.Drawing.Point(8, 48);
            this.labelApiUserName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelApiUserName.Name = "labelApiUserName";
            this.labelApiUserName.Size = new System.Drawing.Size(119, 21);
            this.labelApiUserName.TabIndex = 1;
            this.labelApiUserName.Text = "User Name:";
            // 
            // labelApiUrl
            // 
            this.labelApiUrl.AutoEllipsis = true;
            this.labelApiUrl.Location = new System.Drawing.Point(8, 20);
            this.labelApiUrl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelApiUrl.Name = "labelApiUrl";
            this.labelApiUrl.Size = new System.Drawing.Size(119, 21);
            this.labelApiUrl.TabIndex = 0;
            this.labelApiUrl.Text = "Url:";
            // 
            // groupBoxFilter
            // 
            this.groupBoxFilter.Controls.Add(this.comboBoxOrganization);
            this.groupBoxFilter.Controls.Add(this.labelOrganization);
            this.groupBoxFilter.Location = new System.Drawing.Point(4, 135);
            this.groupBoxFilter.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBoxFilter.Name = "groupBoxFilter";
            this.groupBoxFilter.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBoxFilter.Size = new System.Drawing.Size(597, 123);
            this.groupBoxFilter.TabIndex = 1;
            this.groupBoxFilter.TabStop = false;
            this.groupBoxFilter.Text = "Filters";
            // 
            // comboBoxOrganization
            // 
            this.comboBoxOrganization.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboBoxOrganization.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxOrganization.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOrganization.FormattingEnabled = true;
            this.comboBoxOrganization.Location = new System.Drawing.Point(137, 20);
            this.comboBoxOrganization.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.comboBoxOrganization.Name = "comboBoxOrganization";
            this.comboBoxOrganization.Size = new System.Drawing.Size(447, 24);
            this.comboBoxOrganization.TabIndex = 7;
            // 
            // labelOrganization
            // 
            this.labelOrganization.AutoEllipsis = true;
            this.labelOrganization.Location = new System.Drawing.Point(8, 20);
            this.labelOrganization.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOrganization.Name = "labelOrganization";
            this.labelOrganization.Size = new System.Drawing.Size(119, 21);
            this.labelOrganization.TabIndex = 6;
            this.labelOrganization.Text = "Organization:";
            // 
            // RunOnSubmissionScheduleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.groupBoxFilter);
            this.Controls.Add(this.groupBoxApiInformation);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "RunOnSubmissionScheduleControl";
            this.Size = new System.Drawing.Size(604, 290);
            this.groupBoxApiInformation.ResumeLayout(false);
            this.groupBoxApiInformation.PerformLayout();
            this.groupBoxFilter.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxApiInformation;
        private System.Windows.Forms.Label labelApiUrl;
        private System.Windows.Forms.Label labelApiUserName;
        private System.Windows.Forms.Label labelApiPassword;
        private System.Windows.Forms.TextBox textBoxApiUrl;
        private System.Windows.Forms.TextBox textBoxApiUserName;
        private System.Windows.Forms.TextBox textBoxApiPassword;
        private System.Windows.Forms.GroupBox groupBoxFilter;
        private System.Windows.Forms.Label labelOrganization;
        private System.Windows.Forms.ComboBox comboBoxOrganization;
    }
}
