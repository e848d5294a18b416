namespace Selmerel.ServerManager
{
    partial class FormRestUserEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.userInfoEditorControl1 = new UserInfoEditorControl();
            this.SuspendLayout();
            // 
            // userInfoEditorControl1
            // 
            this.userInfoEditorControl1.AllowSkinning = true;
            this.userInfoEditorControl1.ApplyControlFormatting = false;
            this.userInfoEditorControl1.AutoScroll = true;
            this.userInfoEditorControl1.BackColor = System.Drawing.Color.White;
            this.userInfoEditorControl1.CurrentUser = null;
            this.userInfoEditorControl1.DisallowUserDeactivation = false;
            this.userInfoEditorControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userInfoEditorControl1.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            this.userInfoEditorControl1.GroupBoxName = "User Info";
            this.userInfoEditorControl1.Location = new System.Drawing.Point(0, 0);
            this.userInfoEditorControl1.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.userInfoEditorControl1.MaximumSize = new System.Drawing.Size(580, 425);
            this.userInfoEditorControl1.Name = "userInfoEditorControl1";
            this.userInfoEditorControl1.Size = new System.Drawing.Size(578, 397);
            this.userInfoEditorControl1.TabIndex = 0;
            // 
            // FormRestUserEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(578, 397);
            this.Controls.Add(this.userInfoEditorControl1);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.Name = "FormRestUserEditor";
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Edit User";
            this.ResumeLayout(false);
        }

        private UserInfoEditorControl userInfoEditorControl1;
    }
}
