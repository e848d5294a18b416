namespace Selmerel.WindowsControls
{
    public partial class FormEditWebConnection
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
        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.webConnectionControl21 = new Selmerel.WindowsControls.CloudConnectionControl2();
            this.panelBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.webConnectionControl21);
            this.panelBody.Size = new System.Drawing.Size(755, 501);
            // 
            // webConnectionControl21
            // 
            this.webConnectionControl21.AllowSkinning = true;
            this.webConnectionControl21.ApplyControlFormatting = false;
            this.webConnectionControl21.Connection = null;
            this.webConnectionControl21.DefaultPortNumber = 0;
            this.webConnectionControl21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webConnectionControl21.Location = new System.Drawing.Point(0, 0);
            this.webConnectionControl21.Name = "webConnectionControl21";
            this.webConnectionControl21.Size = new System.Drawing.Size(755, 501);
            this.webConnectionControl21.TabIndex = 0;
            // 
            // FormEditWebConnection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(755, 524);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "FormEditWebConnection";
            this.ShowCancel = true;
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "FormEditWebConnection";
            this.panelBody.ResumeLayout(false);
            this.ResumeLayout(false);


        }

        #endregion

        private CloudConnectionControl2 webConnectionControl21;
    }
}
