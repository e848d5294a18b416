namespace Selmerel.WindowsControls.ScheduleUI
{
	partial class DepConfigDeployedControl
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
			this.selmerelToolbarSettings = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
			this.panel1 = new System.Windows.Forms.Panel();
			this.navigationBarPanelDepDetails = new QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanel();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelDepDetails)).BeginInit();
			this.SuspendLayout();
			// 
			// selmerelToolbarSettings
			// 
			this.selmerelToolbarSettings.Dock = System.Windows.Forms.DockStyle.Top;
			this.selmerelToolbarSettings.Location = new System.Drawing.Point(0, 0);
			this.selmerelToolbarSettings.Name = "selmerelToolbarSettings";
			newMetroLightBarRenderer1.BarDefaultFont = new System.Drawing.Font("Segoe UI", 9F);
			newMetroLightBarRenderer1.DecorationDarkColor = System.Drawing.Color.FromArgb(213, 218, 223);
			newMetroLightBarRenderer1.DecorationLightColor = System.Drawing.Color.FromArgb(244, 247, 249);
			newMetroLightBarRenderer1.DockableToolBarDockedPadding = new QuaneniaSoftware.Drawing.Padding(5);
			newMetroLightBarRenderer1.DockableToolBarFloatingPadding = new QuaneniaSoftware.Drawing.Padding(5);
			newMetroLightBarRenderer1.DockableToolBarFloatingTitleBarPadding = new QuaneniaSoftware.Drawing.Padding(5);
			newMetroLightBarRenderer1.DockAreaBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
			newMetroLightBarRenderer1.MenuDefaultAddRemoveButtonsColumnBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
			newMetroLightBarRenderer1.MenuDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
			newMetroLightBarRenderer1.MenuDefaultBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
			newMetroLightBarRenderer1.MenuDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
			newMetroLightBarRenderer1.MenuDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
			newMetroLightBarRenderer1.MenuDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
			newMetroLightBarRenderer1.MenuDefaultCommandLinkHotBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
			newMetroLightBarRenderer1.MenuDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
			newMetroLightBarRenderer1.MenuDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
			newMetroLightBarRenderer1.MenuDefaultImageColumnBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
			newMetroLightBarRenderer1.MenuDefaultLabelLinkBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
			newMetroLightBarRenderer1.ToolBarDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
			newMetroLightBarRenderer1.ToolBarDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
			newMetroLightBarRenderer1.ToolBarDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
			newMetroLightBarRenderer1.ToolBarDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
			newMetroLightBarRenderer1.ToolBarDefaultCommandLinkHotBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
			newMetroLightBarRenderer1.ToolBarDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
			newMetroLightBarRenderer1.ToolBarDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
			newMetroLightBarRenderer1.ToolBarDefaultCommandLinkSelectedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
			newMetroLightBarRenderer1.ToolBarDefaultCommandLinkSelectedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
			newMetroLightBarRenderer1.ToolBarDefaultFloatingBackColor = System.Drawing.Color.FromArgb(225, 234, 240);
			newMetroLightBarRenderer1.ToolBarDefaultFloatingBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Double, System.Drawing.Color.FromArgb(213, 218, 223));
			newMetroLightBarRenderer1.ToolBarDefaultFloatingTitleBarBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
			newMetroLightBarRenderer1.ToolBarDefaultFloatingTitleBarFont = new System.Drawing.Font("Segoe UI", 9F);
			newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
			newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
			newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
			newMetroLightBarRenderer1.ToolBarImageMargin = 5;
			this.selmerelToolbarSettings.Renderer = newMetroLightBarRenderer1;
			this.selmerelToolbarSettings.Size = new System.Drawing.Size(1012, 30);
			this.selmerelToolbarSettings.TabIndex = 1;
			this.selmerelToolbarSettings.Text = "selmerelToolbar1";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.navigationBarPanelDepDetails);
			this.panel1.Controls.Add(this.selmerelToolbarSettings);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(1012, 636);
			this.panel1.TabIndex = 1;
			// 
			// navigationBarPanelDepDetails
			// 
			this.navigationBarPanelDepDetails.Dock = System.Windows.Forms.DockStyle.Fill;
			this.navigationBarPanelDepDetails.Location = new System.Drawing.Point(0, 30);
			this.navigationBarPanelDepDetails.Name = "navigationBarPanelDepDetails";
			this.navigationBarPanelDepDetails.Size = new System.Drawing.Size(1012, 606);
			this.navigationBarPanelDepDetails.TabIndex = 0;
			this.navigationBarPanelDepDetails.Text = "Details:";
			// 
			// DepConfigDeployedControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Name = "Deployment2Control";
			this.Size = new System.Drawing.Size(1012, 636);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelDepDetails)).EndInit();
			this.ResumeLayout(false);
		}

		private QuaneniaSoftware.UIStudio.Bar.ToolBar selmerelToolbarSettings;
		private System.Windows.Forms.Panel panel1;
		private QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanel navigationBarPanelDepDetails;
	}
}
