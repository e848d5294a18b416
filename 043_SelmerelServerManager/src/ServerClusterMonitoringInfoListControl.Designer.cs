namespace Selmerel.ServerManager
{
    partial class ServerClusterMonitoringInfoListControl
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
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            QuaneniaSoftware.UI.WinForms.Controls.Navigation.MetroLightNavigationBarRenderer metroLightNavigationBarRenderer1 = new QuaneniaSoftware.UI.WinForms.Controls.Navigation.MetroLightNavigationBarRenderer();
            Selmerel.IDE.NewMetroLightBarRenderer newMetroLightBarRenderer1 = new Selmerel.IDE.NewMetroLightBarRenderer();
            this.navigationBarPanel1 = new Selmerel.IDE.SelmerelNavigationBarPanel();
            this.selmerelDataGridView1 = new Selmerel.WindowsControls.SelmerelUltraGrid();
            this.selmerelToolbar = new Selmerel.IDE.SelmerelToolbar();
            this.toolBarJobList = new Selmerel.IDE.SelmerelToolbar();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).BeginInit();
            this.navigationBarPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.selmerelDataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // navigationBarPanel1
            // 
            this.navigationBarPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBarPanel1.Controls.Add(this.selmerelDataGridView1);
            this.navigationBarPanel1.Controls.Add(this.selmerelToolbar);
            this.navigationBarPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBarPanel1.Location = new System.Drawing.Point(0, 0);
            this.navigationBarPanel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.navigationBarPanel1.Name = "navigationBarPanel1";
            metroLightNavigationBarRenderer1.NavigationBarBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightNavigationBarRenderer1.NavigationBarHeaderBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            metroLightNavigationBarRenderer1.NavigationBarHeaderFont = new System.Drawing.Font("Segoe UI", 9F);
            metroLightNavigationBarRenderer1.NavigationBarHeaderPadding = 7;
            metroLightNavigationBarRenderer1.NavigationBarPanelBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.White);
            metroLightNavigationBarRenderer1.NavigationBarSplitterBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            metroLightNavigationBarRenderer1.NavigationBarSplitterDecorationBackBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            metroLightNavigationBarRenderer1.NavigationBarSplitterDecorationForeBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            metroLightNavigationBarRenderer1.NavigationBarSubHeaderBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightNavigationBarRenderer1.NavigationBarSubHeaderFont = new System.Drawing.Font("Segoe UI", 9F);
            metroLightNavigationBarRenderer1.NavigationPaneDefaultBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.White);
            metroLightNavigationBarRenderer1.NavigationPaneDefaultButtonBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightNavigationBarRenderer1.NavigationPaneDefaultButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            this.navigationBarPanel1.Renderer = metroLightNavigationBarRenderer1;
            this.navigationBarPanel1.Size = new System.Drawing.Size(1158, 878);
            this.navigationBarPanel1.TabIndex = 1;
            // 
            // selmerelDataGridView1
            // 
            this.selmerelDataGridView1.AllowSelection = true;
            this.selmerelDataGridView1.DataMeta = null;
            this.selmerelDataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selmerelDataGridView1.Location = new System.Drawing.Point(1, 31);
            this.selmerelDataGridView1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.selmerelDataGridView1.Name = "selmerelDataGridView1";
            this.selmerelDataGridView1.ShowGroupBox = true;
            this.selmerelDataGridView1.Size = new System.Drawing.Size(1156, 846);
            this.selmerelDataGridView1.TabIndex = 0;
            // 
            // selmerelToolbar
            // 
            this.selmerelToolbar.BackColor = System.Drawing.SystemColors.Window;
            this.selmerelToolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.selmerelToolbar.Location = new System.Drawing.Point(1, 1);
            this.selmerelToolbar.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.selmerelToolbar.Name = "selmerelToolbar";
            newMetroLightBarRenderer1.BarDefaultFont = new System.Drawing.Font("Segoe UI", 9F);
            newMetroLightBarRenderer1.DecorationDarkColor = System.Drawing.Color.FromArgb(213, 218, 223);
            newMetroLightBarRenderer1.DecorationLightColor = System.Drawing.Color.FromArgb(244, 247, 249);
            newMetroLightBarRenderer1.DockableToolBarDockedPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5);
            newMetroLightBarRenderer1.DockableToolBarFloatingPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5);
            newMetroLightBarRenderer1.DockableToolBarFloatingTitleBarPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5);
            newMetroLightBarRenderer1.DockAreaBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.MenuDefaultAddRemoveButtonsColumnBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.MenuDefaultBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.MenuDefaultBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkHotBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.MenuDefaultImageColumnBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.MenuDefaultLabelLinkBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.ToolBarDefaultBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkHotBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkSelectedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkSelectedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.ToolBarDefaultFloatingBackColor = System.Drawing.Color.FromArgb(225, 234, 240);
            newMetroLightBarRenderer1.ToolBarDefaultFloatingBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Raised, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.ToolBarDefaultFloatingTitleBarBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.ToolBarDefaultFloatingTitleBarFont = new System.Drawing.Font("Segoe UI", 9F);
            newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonHotBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonPressedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer1.ToolBarImageMargin = 5;
            this.selmerelToolbar.Renderer = newMetroLightBarRenderer1;
            this.selmerelToolbar.Size = new System.Drawing.Size(1156, 30);
            this.selmerelToolbar.TabIndex = 1;
            this.selmerelToolbar.Text = "selmerelToolbar1";
            // 
            // toolBarJobList
            // 
            this.toolBarJobList.BackColor = System.Drawing.SystemColors.Window;
            this.toolBarJobList.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolBarJobList.Location = new System.Drawing.Point(0, 0);
            this.toolBarJobList.Name = "toolBarJobList";
            this.toolBarJobList.Renderer = newMetroLightBarRenderer1;
            this.toolBarJobList.Size = new System.Drawing.Size(772, 30);
            this.toolBarJobList.TabIndex = 2;
            this.toolBarJobList.Text = "toolBar1";
            // 
            // ServerClusterMonitoringInfoListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navigationBarPanel1);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "ServerClusterMonitoringInfoListControl";
            this.Size = new System.Drawing.Size(1158, 878);
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).EndInit();
            this.navigationBarPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.selmerelDataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private IDE.SelmerelNavigationBarPanel navigationBarPanel1;
        private WindowsControls.SelmerelUltraGrid selmerelDataGridView1;
        private IDE.SelmerelToolbar selmerelToolbar;
        public IDE.SelmerelToolbar toolBarJobList;
    }
}
