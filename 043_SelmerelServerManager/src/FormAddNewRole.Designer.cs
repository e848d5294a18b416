namespace Selmerel.ServerManager
{
    partial class FormAddNewRole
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
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.checkBoxAdmin = new System.Windows.Forms.CheckBox();
            this.checkBoxSupreUser = new System.Windows.Forms.CheckBox();
            this.editRoleInfoControl1 = new EditRoleInfoControl();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(12, 29);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(38, 13);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Name:";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(56, 26);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(296, 20);
            this.textBoxName.TabIndex = 1;
            // 
            // checkBoxAdmin
            // 
            this.checkBoxAdmin.AutoSize = true;
            this.checkBoxAdmin.Location = new System.Drawing.Point(297, 70);
            this.checkBoxAdmin.Name = "checkBoxAdmin";
            this.checkBoxAdmin.Size = new System.Drawing.Size(55, 17);
            this.checkBoxAdmin.TabIndex = 2;
            this.checkBoxAdmin.Text = "Admin";
            this.checkBoxAdmin.UseVisualStyleBackColor = true;
            // 
            // checkBoxSupreUser
            // 
            this.checkBoxSupreUser.AutoSize = true;
            this.checkBoxSupreUser.Location = new System.Drawing.Point(206, 70);
            this.checkBoxSupreUser.Name = "checkBoxSupreUser";
            this.checkBoxSupreUser.Size = new System.Drawing.Size(79, 17);
            this.checkBoxSupreUser.TabIndex = 3;
            this.checkBoxSupreUser.Text = "Super User";
            this.checkBoxSupreUser.UseVisualStyleBackColor = true;
            // 
            // editRoleInfoControl1
            // 
            this.editRoleInfoControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editRoleInfoControl1.Location = new System.Drawing.Point(0, 0);
            this.editRoleInfoControl1.Name = "editRoleInfoControl1";
            this.editRoleInfoControl1.Role = null;
            this.editRoleInfoControl1.Size = new System.Drawing.Size(340, 128);
            this.editRoleInfoControl1.TabIndex = 0;
            // 
            // FormAddNewRole
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(340, 128);
            this.Controls.Add(this.editRoleInfoControl1);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "FormAddNewRole";
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Add New Role";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.CheckBox checkBoxSupreUser;
        private System.Windows.Forms.CheckBox checkBoxAdmin;
        private EditRoleInfoControl editRoleInfoControl1;
    }
}
