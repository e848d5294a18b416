namespace Selmerel.WindowsControls.ScheduleUI
{
    partial class Deployment2Control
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
            QuaneniaSoftware.UIStudio.Bar.MetroLightBarRenderer metroLightBarRenderer1 = new QuaneniaSoftware.UIStudio.Bar.MetroLightBarRenderer();
            this.deployment2SettingsControl = new Selmerel.SchedulerUI.Deployment2SettingsControl();
            this.selmerelToolbar1 = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.deployment2ListControl = new Selmerel.SchedulerUI.Deployment2ListControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.selmerelToolbar2 = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // deployment2SettingsControl
            // 
            this.deployment2SettingsControl.CurrentInstance = null;
            this.deployment2SettingsControl.Location = new System.Drawing.Point(0, 38);
            this.deployment2SettingsControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.deployment2SettingsControl.Name = "deployment2SettingsControl";
            this.deployment2SettingsControl.Size = new System.Drawing.Size(853, 347);
            this.deployment2SettingsControl.TabIndex = 0;
            // 
            // selmerelToolbar1
            // 
            this.selmerelToolbar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.selmerelToolbar1.Location = new System.Drawing.Point(0, 0);
            this.selmerelToolbar1.Name = "selmerelToolbar1";
            metroLightBarRenderer1.BarDefaultFont = new System.Drawing.Font("Segoe UI", 9F);
            metroLightBarRenderer1.DecorationDarkColor = System.Drawing.Color.FromArgb(213, 218, 223);
            metroLightBarRenderer1.DecorationLightColor = System.Drawing.Color.FromArgb(244, 247, 249);
            metroLightBarRenderer1.DockableToolBarDockedPadding = new QuaneniaSoftware.Drawing.Padding(5);
            metroLightBarRenderer1.DockableToolBarFloatingPadding = new QuaneniaSoftware.Drawing.Padding(5);
            metroLightBarRenderer1.DockableToolBarFloatingTitleBarPadding = new QuaneniaSoftware.Drawing.Padding(5);
            metroLightBarRenderer1.DockAreaBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.MenuDefaultAddRemoveButtonsColumnBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.MenuDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.MenuDefaultBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.MenuDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.MenuDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.MenuDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            metroLightBarRenderer1.MenuDefaultCommandLinkHotBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.MenuDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            metroLightBarRenderer1.MenuDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.MenuDefaultImageColumnBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.MenuDefaultLabelLinkBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.ToolBarDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.ToolBarDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.ToolBarDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.ToolBarDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            metroLightBarRenderer1.ToolBarDefaultCommandLinkHotBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.ToolBarDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            metroLightBarRenderer1.ToolBarDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.ToolBarDefaultCommandLinkSelectedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.ToolBarDefaultCommandLinkSelectedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.ToolBarDefaultFloatingBackColor = System.Drawing.Color.FromArgb(225, 234, 240);
            metroLightBarRenderer1.ToolBarDefaultFloatingBorder = new QuaneniaSoftware.Drawing.SimpleBorder((QuaneniaSoftware.Drawing.SimpleBorderStyle)3, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.ToolBarDefaultFloatingTitleBarBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.ToolBarDefaultFloatingTitleBarFont = new System.Drawing.Font("Segoe UI", 9F);
            metroLightBarRenderer1.ToolBarDefaultOptionsButtonBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.ToolBarDefaultOptionsButtonHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            metroLightBarRenderer1.ToolBarDefaultOptionsButtonPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            metroLightBarRenderer1.ToolBarImageMargin = 5;
            this.selmerelToolbar1.Renderer = metroLightBarRenderer1;
            this.selmerelToolbar1.Size = new System.Drawing.Size(853, 30);
            this.selmerelToolbar1.TabIndex = 0;
            this.selmerelToolbar1.Text = "selmerelToolbar1";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 30);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.deployment2ListControl);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            this.splitContainer1.Size = new System.Drawing.Size(853, 687);
            this.splitContainer1.SplitterDistance = 298;
            this.splitContainer1.TabIndex = 1;
            // 
            // deployment2ListControl
            // 
            this.deployment2ListControl.AllowSkinning = true;
            this.deployment2ListControl.ApplyControlFormatting = false;
            this.deployment2ListControl.AutoScroll = true;
            this.deployment2ListControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.deployment2ListControl.Location = new System.Drawing.Point(0, 0);
            this.deployment2ListControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.deployment2ListControl.Name = "deployment2ListControl";
            this.deployment2ListControl.Size = new System.Drawing.Size(853, 298);
            this.deployment2ListControl.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.selmerelToolbar2);
            this.panel1.Controls.Add(this.deployment2SettingsControl);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(853, 385);
            this.panel1.TabIndex = 0;
            // 
            // selmerelToolbar2
            // 
            this.selmerelToolbar2.Dock = System.Windows.Forms.DockStyle.Top;
            this.selmerelToolbar2.Location = new System.Drawing.Point(0, 0);
            this.selmerelToolbar2.Name = "selmerelToolbar2";
            this.selmerelToolbar2.Renderer = metroLightBarRenderer1;
            this.selmerelToolbar2.Size = new System.Drawing.Size(853, 30);
            this.selmerelToolbar2.TabIndex = 0;
            this.selmerelToolbar2.Text = "selmerelToolbar2";
            // 
            // Deployment2Control
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.selmerelToolbar1);
            this.Name = "Deployment2Control";
            this.Size = new System.Drawing.Size(853, 717);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Selmerel.SchedulerUI.Deployment2ListControl deployment2ListControl;
        private QuaneniaSoftware.UIStudio.Bar.ToolBar selmerelToolbar1;
        private QuaneniaSoftware.UIStudio.Bar.ToolBar selmerelToolbar2;
        private System.Windows.Forms.Panel panel1;
        private Selmerel.SchedulerUI.Deployment2SettingsControl deployment2SettingsControl;
        private System.Windows.Forms.SplitContainer splitContainer1;
    }
}
