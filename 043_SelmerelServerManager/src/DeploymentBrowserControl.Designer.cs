namespace Selmerel.ServerManager
{
    partial class DeploymentBrowserControl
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

        private void InitializeComponent()
        {
            Selmerel.IDE.NewMetroLightBarRenderer newMetroLightBarRenderer1 = new Selmerel.IDE.NewMetroLightBarRenderer();
            this.selmerelToolbar1 = new Selmerel.IDE.SelmerelToolbar();
            this.navigationBarPanel1 = new QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanel();
            this.deploymentBrowserTree1 = new Selmerel.ServerManager.DeploymentBrowserTree();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).BeginInit();
            this.navigationBarPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // selmerelToolbar1
            // 
            this.selmerelToolbar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.selmerelToolbar1.Location = new System.Drawing.Point(1, 26);
            this.selmerelToolbar1.Name = "selmerelToolbar1";
            this.selmerelToolbar1.Renderer = newMetroLightBarRenderer1;
            this.selmerelToolbar1.Size = new System.Drawing.Size(346, 23);
            this.selmerelToolbar1.TabIndex = 0;
            this.selmerelToolbar1.Text = "selmerelToolbar1";
            // 
            // navigationBarPanel1
            // 
            this.navigationBarPanel1.Controls.Add(this.selmerelToolbar1);
            this.navigationBarPanel1.Controls.Add(this.deploymentBrowserTree1);
            this.navigationBarPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBarPanel1.Location = new System.Drawing.Point(0, 0);
            this.navigationBarPanel1.Name = "navigationBarPanel1";
            this.navigationBarPanel1.Size = new System.Drawing.Size(348, 712);
            this.navigationBarPanel1.Style = (QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle)1;
            this.navigationBarPanel1.TabIndex = 2;
            this.navigationBarPanel1.Text = "Deployment Browser";
            // 
            // deploymentBrowserTree1
            // 
            this.deploymentBrowserTree1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.deploymentBrowserTree1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.deploymentBrowserTree1.HideSelection = false;
            this.deploymentBrowserTree1.Location = new System.Drawing.Point(0, 55);
            this.deploymentBrowserTree1.MultiSelect = false;
            this.deploymentBrowserTree1.Name = "deploymentBrowserTree1";
            this.deploymentBrowserTree1.PathSeparator = ".";
            this.deploymentBrowserTree1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            this.deploymentBrowserTree1.ShowCheckBoxes = false;
            this.deploymentBrowserTree1.ShowNodeToolTips = true;
            this.deploymentBrowserTree1.Size = new System.Drawing.Size(345, 653);
            this.deploymentBrowserTree1.TabIndex = 1;
            // 
            // DeploymentBrowserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navigationBarPanel1);
            this.Name = "DeploymentBrowserControl";
            this.Controls.SetChildIndex(this.navigationBarPanel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).EndInit();
            this.navigationBarPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DeploymentBrowserTree deploymentBrowserTree1;
        private Selmerel.IDE.SelmerelToolbar selmerelToolbar1;
        private QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanel navigationBarPanel1;
    }
}
