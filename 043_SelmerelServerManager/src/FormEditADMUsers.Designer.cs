namespace Selmerel.ServerManager
{
    partial class FormEditADMUsers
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
            this.editUserRolesControl1 = new EditADMUsersControl();
            this.panelBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.editUserRolesControl1);
            this.panelBody.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.panelBody.Size = new System.Drawing.Size(767, 516);
            // 
            // editUserRolesControl1
            // 
            this.editUserRolesControl1.ADMInfo = null;
            this.editUserRolesControl1.AllowSkinning = true;
            this.editUserRolesControl1.ApplyControlFormatting = false;
            this.editUserRolesControl1.AutoScroll = true;
            this.editUserRolesControl1.Dock = System.Windows.Forms.DockStyle.Left;
            this.editUserRolesControl1.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            this.editUserRolesControl1.Location = new System.Drawing.Point(0, 0);
            this.editUserRolesControl1.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.editUserRolesControl1.MaximumSize = new System.Drawing.Size(761, 526);
            this.editUserRolesControl1.MinimumSize = new System.Drawing.Size(761, 526);
            this.editUserRolesControl1.Name = "editUserRolesControl1";
            this.editUserRolesControl1.Size = new System.Drawing.Size(761, 526);
            this.editUserRolesControl1.TabIndex = 0;
            // 
            // FormEditADMUsers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(767, 544);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.MaximumSize = new System.Drawing.Size(785, 591);
            this.MinimumSize = new System.Drawing.Size(785, 591);
            this.Name = "FormEditADMUsers";
            this.ShowCancel = true;
            this.ShowCustomButton = true;
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Edit ADM Users";
            this.panelBody.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private EditADMUsersControl editUserRolesControl1;
    }
}
