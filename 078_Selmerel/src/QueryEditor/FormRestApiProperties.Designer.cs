namespace Selmerel.QueryEditor
{
    partial class FormRestApiProperties
    {
        private void InitializeComponent()
        {
            this.apiSharedConnectionListControl = new Selmerel.WindowsControls.ApiSharedConnectionListControl();
            this.panelBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.apiSharedConnectionListControl);
            this.panelBody.Size = new System.Drawing.Size(553, 88);
            // 
            // apiSharedConnectionListControl
            // 
            this.apiSharedConnectionListControl.AllowSkinning = true;
            this.apiSharedConnectionListControl.ApiName = null;
            this.apiSharedConnectionListControl.ApiSharedConnection = null;
            this.apiSharedConnectionListControl.ApplyControlFormatting = false;
            this.apiSharedConnectionListControl.AutoScroll = true;
            this.apiSharedConnectionListControl.DesignerContext = null;
            this.apiSharedConnectionListControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.apiSharedConnectionListControl.Location = new System.Drawing.Point(0, 0);
            this.apiSharedConnectionListControl.Name = "apiSharedConnectionListControl";
            this.apiSharedConnectionListControl.Size = new System.Drawing.Size(553, 88);
            this.apiSharedConnectionListControl.TabIndex = 0;
            // 
            // FormRestApiProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(553, 111);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.MaximumSize = new System.Drawing.Size(650, 150);
            this.MinimumSize = new System.Drawing.Size(450, 150);
            this.Name = "FormRestApiProperties";
            this.ShowCancel = true;
            this.ShowCustomButton = true;
            this.helpProvider.SetShowHelp(this, true);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "API Properties";
            this.panelBody.ResumeLayout(false);
            this.panelBody.PerformLayout();
            this.ResumeLayout(false);
        }

        private Selmerel.WindowsControls.ApiSharedConnectionListControl apiSharedConnectionListControl;
    }
}
