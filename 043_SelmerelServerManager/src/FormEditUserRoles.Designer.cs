namespace Selmerel.ServerManager
{
    partial class FormEditUserRoles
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
            this.editUserRolesControl1 = new EditUserRolesControl();
            this.panelBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.editUserRolesControl1);
            this.panelBody.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.panelBody.Size = new System.Drawing.Size(575, 421);
            // 
            // editUserRolesControl1
            // 
            this.editUserRolesControl1.AllowSkinning = true;
            this.editUserRolesControl1.ApplyControlFormatting = false;
            this.editUserRolesControl1.AutoScroll = true;
            this.editUserRolesControl1.BackColor = System.Drawing.Color.White;
            this.editUserRolesControl1.Dock = System.Windows.Forms.DockStyle.Left;
            this.editUserRolesControl1.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            this.editUserRolesControl1.Location = new System.Drawing.Point(0, 0);
            this.editUserRolesControl1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.editUserRolesControl1.MaximumSize = new System.Drawing.Size(571, 427);
            this.editUserRolesControl1.MinimumSize = new System.Drawing.Size(571, 410);
            this.editUserRolesControl1.Name = "editUserRolesControl1";
            this.editUserRolesControl1.Size = new System.Drawing.Size(571, 421);
            this.editUserRolesControl1.TabIndex = 0;
            this.editUserRolesControl1.User = null;
            // 
            // FormEditUserRoles
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(575, 444);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.MaximumSize = new System.Drawing.Size(591, 483);
            this.MinimumSize = new System.Drawing.Size(591, 483);
            this.Name = "FormEditUserRoles";
            this.ShowCancel = true;
            this.ShowCustomButton = true;
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Edit User Roles";
            this.panelBody.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private EditUserRolesControl editUserRolesControl1;
    }
}
