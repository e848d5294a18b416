using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.WindowsControls;
using System.Windows.Forms;

namespace Selmerel.QueryEditor
{
    partial class FromApiBrowserProperties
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonBuildLayout = new System.Windows.Forms.Button();
            this.tabPageAuthentication = new System.Windows.Forms.TabPage();
            this.apiSecurityControl = new ApiSecurityControl();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.apiImportControl = new ApiImportControl();
            this.tabPageCustomApi = new System.Windows.Forms.TabPage();
            this.panelBody.SuspendLayout();
            this.tabPageAuthentication.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.tabControl1);
            this.panelBody.Size = new System.Drawing.Size(680, 407);
            // 
            // buttonBuildLayout
            // 
            this.buttonBuildLayout.BackColor = System.Drawing.SystemColors.Window;
            this.buttonBuildLayout.Location = new System.Drawing.Point(5, 13);
            this.buttonBuildLayout.Name = "buttonBuildLayout";
            this.buttonBuildLayout.Size = new System.Drawing.Size(110, 23);
            this.buttonBuildLayout.TabIndex = 3;
            this.buttonBuildLayout.Text = "Build Layout";
            this.buttonBuildLayout.UseVisualStyleBackColor = false;
            // 
            // tabPageAuthentication
            // 
            this.tabPageAuthentication.Controls.Add(this.apiSecurityControl);
            this.tabPageAuthentication.Location = new System.Drawing.Point(4, 22);
            this.tabPageAuthentication.Name = "tabPageAuthentication";
            this.tabPageAuthentication.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAuthentication.Size = new System.Drawing.Size(666, 372);
            this.tabPageAuthentication.TabIndex = 1;
            this.tabPageAuthentication.Text = "Authentication";
            this.tabPageAuthentication.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageAuthentication);
            this.tabControl1.Controls.Add(this.tabPageCustomApi);
            this.tabControl1.Location = new System.Drawing.Point(3, 3);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(674, 398);
            this.tabControl1.TabIndex = 0;
            // 
            // apiSecurityControl
            // 
            this.apiSecurityControl.Location = new System.Drawing.Point(0, 0);
            this.apiSecurityControl.Name = "apiSecurityControl";
            this.apiSecurityControl.SecuritySchemes = ((System.Collections.Generic.List<Selmerel.Core.RestApi.RestApiSecurity>)(null));
            this.apiSecurityControl.Size = new System.Drawing.Size(663, 366);
            this.apiSecurityControl.TabIndex = 0;
            // 
            // tabPageCustomApi
            // 
            this.tabPageCustomApi.Controls.Add(this.apiImportControl);
            this.tabPageCustomApi.Location = new System.Drawing.Point(4, 22);
            this.tabPageCustomApi.Name = "tabPageCustomApi";
            this.tabPageCustomApi.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageCustomApi.Size = new System.Drawing.Size(666, 372);
            this.tabPageCustomApi.TabIndex = 2;
            this.tabPageCustomApi.Text = "Custom API Url";
            this.tabPageCustomApi.UseVisualStyleBackColor = true;
            // 
            // FromApiBrowserProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(680, 430);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.MinimumSize = this.ClientSize;
            this.Name = "FromApiBrowserProperties";
            this.ShowCancel = true;
            this.helpProvider.SetShowHelp(this, true);
            this.ShowIcon = false;
            this.Text = "Api Browser Properties";
            this.panelBody.ResumeLayout(false);
            this.tabPageAuthentication.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        public System.Windows.Forms.Button buttonBuildLayout;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageAuthentication;
        private ApiSecurityControl apiSecurityControl;
        private System.Windows.Forms.TabPage tabPageCustomApi;
        public ApiImportControl apiImportControl;
    }
}
