using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    public partial class EditRoleInfoControl : UserControl
    {
        private IContainer components = null;

        private Button buttonSave;

        private CheckBox checkBoxSuperUser;

        private GroupBox groupBox1;

        private Label labelName;

        private TextBox textBoxName;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            groupBox1 = new System.Windows.Forms.GroupBox();
            buttonSave = new System.Windows.Forms.Button();
            checkBoxSuperUser = new System.Windows.Forms.CheckBox();
            textBoxName = new System.Windows.Forms.TextBox();
            labelName = new System.Windows.Forms.Label();
            groupBox1.SuspendLayout();
            base.SuspendLayout();
            groupBox1.Controls.Add(buttonSave);
            groupBox1.Controls.Add(checkBoxSuperUser);
            groupBox1.Controls.Add(textBoxName);
            groupBox1.Controls.Add(labelName);
            groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox1.Location = new System.Drawing.Point(0, 0);
            groupBox1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            groupBox1.Name = "groupBox1";
            groupBox1.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            groupBox1.Size = new System.Drawing.Size(534, 226);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Role Info";
            buttonSave.Location = new System.Drawing.Point(382, 154);
            buttonSave.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            buttonSave.Name = "buttonSave";
            buttonSave.Size = new System.Drawing.Size(112, 35);
            buttonSave.TabIndex = 4;
            buttonSave.Text = "Save";
            buttonSave.UseVisualStyleBackColor = true;
            buttonSave.Click += new System.EventHandler(buttonSave_Click);
            checkBoxSuperUser.AutoSize = true;
            checkBoxSuperUser.Location = new System.Drawing.Point(129, 105);
            checkBoxSuperUser.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            checkBoxSuperUser.Name = "checkBoxSuperUser";
            checkBoxSuperUser.Size = new System.Drawing.Size(116, 24);
            checkBoxSuperUser.TabIndex = 3;
            checkBoxSuperUser.Text = "Super User";
            checkBoxSuperUser.UseVisualStyleBackColor = true;
            checkBoxSuperUser.Visible = false;
            textBoxName.Location = new System.Drawing.Point(129, 48);
            textBoxName.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            textBoxName.Name = "textBoxName";
            textBoxName.Size = new System.Drawing.Size(364, 26);
            textBoxName.TabIndex = 1;
            textBoxName.KeyDown += new System.Windows.Forms.KeyEventHandler(textBoxName_KeyDown);
            labelName.AutoSize = true;
            labelName.Location = new System.Drawing.Point(9, 52);
            labelName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            labelName.Name = "labelName";
            labelName.Size = new System.Drawing.Size(55, 20);
            labelName.TabIndex = 0;
            labelName.Text = "Name:";
            base.AutoScaleDimensions = new System.Drawing.SizeF(9f, 20f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.Controls.Add(groupBox1);
            base.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            base.Name = "EditRoleInfoControl";
            base.Size = new System.Drawing.Size(534, 226);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
