/*
 * Hosts a server-information view beneath a toolbar and keeps it current from a timer. Every tick
 * re-evaluates which toolbar commands are enabled, and roughly every five seconds it fetches
 * detailed server info and pushes it into the inner display control through the ServerInfo setter.
 * Clean must be called to detach the handler and stop the timer.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    public class ServerInfoContainer : Selmerel.WindowsControls.BaseUserControl
    {
        private Selmerel.Core.ServerInfo _ServerInfo;
        private System.ComponentModel.IContainer components = null;
        private SelmerelNavigationBarPanel navigationBarPanel1;
        public SelmerelToolbar toolBarServerInfo;
        private ServerInfoControl serverInfoControl;

        public ServerInfoContainer()
        {
            this.InitializeComponent();
            // The timer and toolbar are skipped at design time, so the designer never polls the
            // server.
            if (this.DesignMode) return;
            this.Timer.Start();
            this.Timer.Tick += new EventHandler(this.Instance_TimerTick);
            this.BuildToolbar();
        }

        public Selmerel.Core.ServerInfo ServerInfo
        {
            get
            {
                return this._ServerInfo;
            }
            set
            {
                this._ServerInfo = value;
                this.serverInfoControl.ServerInfo = value;
            }
        }

        private async void Instance_TimerTick(object sender, System.EventArgs e)
        {
            // Fetches only on wall-clock seconds 0, 5, …, 55: a tick at :10 fetches, one at :11
            // does not.
            if (DateTime.Now.Second % 5 == 0)
            {
                await this.RefreshProperties(false);
            }

            Selmerel.IDE.IdeManager.Instance.RefreshEnabledDisabled(this.toolBarServerInfo.CommandLinks);
        }

        public void Clean()
        {
            // A fresh delegate still unsubscribes, because delegates compare equal by target and
            // method.
            this.Timer.Tick -= new EventHandler(Instance_TimerTick);
            this.Timer.Stop();
        }

        public void RefreshView()
        {

        }

        private void BuildToolbar()
        {
            ServerToolbarBuilder builder = new ServerToolbarBuilder();
            builder.BuildServerInfoToolBar(this.toolBarServerInfo, this);
        }

        internal async Task RefreshProperties(bool showMessageBox)
        {
            // Once a silent refresh has recorded an error, automatic refreshes stop. Only a call
            // with showMessageBox true can replace the failed info.
            if (showMessageBox == false && this.ServerInfo != null && this.ServerInfo.ErrorMessage != null)
            {
                return;
            }

            try
            {
                this.ServerInfo = await ServerAsync.GetServerInfoDetailedAsync(null);
            }
            catch (System.Exception ex)
            {
                if (showMessageBox)
                {
                    InfoBox.ShowError(this, ex);
                }
                else if (this.ServerInfo != null)
                {
                    this.ServerInfo.ErrorMessage = ex.Message;
                    // The value is assigned to itself so the setter pushes the updated error
                    // message into serverInfoControl.
                    this.ServerInfo = this.ServerInfo;
                }
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            this.navigationBarPanel1.Text = Localizable.Controls.ServerInfoContainer_navigationBarPanel1_Text;
            this.toolBarServerInfo.Text = Localizable.Controls.ServerInfoContainer_toolBarServerInfo_Text;
        }

        protected override void Dispose(bool disposing)
        {
            // Only designer-created components are disposed here; the timer is handled in Clean.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            QuaneniaSoftware.UI.WinForms.Controls.Navigation.MetroLightNavigationBarRenderer metroLightNavigationBarRenderer = new QuaneniaSoftware.UI.WinForms.Controls.Navigation.MetroLightNavigationBarRenderer();
            Selmerel.IDE.NewMetroLightBarRenderer newMetroLightBarRenderer = new Selmerel.IDE.NewMetroLightBarRenderer();

            this.navigationBarPanel1 = new Selmerel.IDE.SelmerelNavigationBarPanel();
            this.serverInfoControl = new ServerInfoControl();
            this.toolBarServerInfo = new Selmerel.IDE.SelmerelToolbar();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).BeginInit();
            this.navigationBarPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationBarPanel1
            // 
            this.navigationBarPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBarPanel1.Controls.Add(this.serverInfoControl);
            this.navigationBarPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationBarPanel1.Location = new System.Drawing.Point(0, 30);
            this.navigationBarPanel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.navigationBarPanel1.Name = "navigationBarPanel1";
            metroLightNavigationBarRenderer.NavigationBarBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightNavigationBarRenderer.NavigationBarHeaderBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            metroLightNavigationBarRenderer.NavigationBarHeaderFont = new System.Drawing.Font("Segoe UI", 9F);
            metroLightNavigationBarRenderer.NavigationBarHeaderPadding = 7;
            metroLightNavigationBarRenderer.NavigationBarPanelBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.White);
            metroLightNavigationBarRenderer.NavigationBarSplitterBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            metroLightNavigationBarRenderer.NavigationBarSplitterDecorationBackBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            metroLightNavigationBarRenderer.NavigationBarSplitterDecorationForeBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            metroLightNavigationBarRenderer.NavigationBarSubHeaderBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightNavigationBarRenderer.NavigationBarSubHeaderFont = new System.Drawing.Font("Segoe UI", 9F);
            metroLightNavigationBarRenderer.NavigationPaneDefaultBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.White);
            metroLightNavigationBarRenderer.NavigationPaneDefaultButtonBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightNavigationBarRenderer.NavigationPaneDefaultButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            this.navigationBarPanel1.Renderer = metroLightNavigationBarRenderer;
            this.navigationBarPanel1.Size = new System.Drawing.Size(1158, 828);
            this.navigationBarPanel1.Style = QuaneniaSoftware.UI.WinForms.Controls.Navigation.NavigationBarPanelStyle.OfficeMobile;
            this.navigationBarPanel1.TabIndex = 1;
            this.navigationBarPanel1.Text = "Server Information";

            // 
            // serverInfoControl
            // 
            this.serverInfoControl.AllowSkinning = true;
            this.serverInfoControl.ApplyControlFormatting = false;
            this.serverInfoControl.AutoScroll = true;
            this.serverInfoControl.BackColor = System.Drawing.Color.White;
            this.serverInfoControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.serverInfoControl.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            this.serverInfoControl.Location = new System.Drawing.Point(1, 39);
            this.serverInfoControl.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.serverInfoControl.Name = "serverInfoControl";
            this.serverInfoControl.ServerInfo = null;
            this.serverInfoControl.Size = new System.Drawing.Size(1156, 788);
            this.serverInfoControl.TabIndex = 0;
            // 
            // toolBarServerInfo
            // 
            this.toolBarServerInfo.BackColor = System.Drawing.SystemColors.Window;
            this.toolBarServerInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolBarServerInfo.Location = new System.Drawing.Point(0, 0);
            this.toolBarServerInfo.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.toolBarServerInfo.Name = "toolBarServerInfo";
            newMetroLightBarRenderer.BarDefaultFont = new System.Drawing.Font("Segoe UI", 9F);
            newMetroLightBarRenderer.DecorationDarkColor = System.Drawing.Color.FromArgb(213, 218, 223);
            newMetroLightBarRenderer.DecorationLightColor = System.Drawing.Color.FromArgb(244, 247, 249);
            newMetroLightBarRenderer.DockableToolBarDockedPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5);
            newMetroLightBarRenderer.DockableToolBarFloatingPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5);
            newMetroLightBarRenderer.DockableToolBarFloatingTitleBarPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5);
            newMetroLightBarRenderer.DockAreaBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer.MenuDefaultAddRemoveButtonsColumnBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer.MenuDefaultBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer.MenuDefaultBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer.MenuDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer.MenuDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer.MenuDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer.MenuDefaultCommandLinkHotBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer.MenuDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer.MenuDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer.MenuDefaultImageColumnBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer.MenuDefaultLabelLinkBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer.ToolBarDefaultBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer.ToolBarDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer.ToolBarDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer.ToolBarDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer.ToolBarDefaultCommandLinkHotBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer.ToolBarDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer.ToolBarDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer.ToolBarDefaultCommandLinkSelectedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer.ToolBarDefaultCommandLinkSelectedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer.ToolBarDefaultFloatingBackColor = System.Drawing.Color.FromArgb(225, 234, 240);
            newMetroLightBarRenderer.ToolBarDefaultFloatingBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder((QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle)3, System.Drawing.Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer.ToolBarDefaultFloatingTitleBarBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer.ToolBarDefaultFloatingTitleBarFont = new System.Drawing.Font("Segoe UI", 9F);
            newMetroLightBarRenderer.ToolBarDefaultOptionsButtonBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer.ToolBarDefaultOptionsButtonHotBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer.ToolBarDefaultOptionsButtonPressedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer.ToolBarImageMargin = 5;
            this.toolBarServerInfo.Renderer = newMetroLightBarRenderer;
            this.toolBarServerInfo.Size = new System.Drawing.Size(1158, 30);
            this.toolBarServerInfo.TabIndex = 2;
            this.toolBarServerInfo.Text = "toolBar1";
            // 
            // ServerInfoContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navigationBarPanel1);
            this.Controls.Add(this.toolBarServerInfo);
            this.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "ServerInfoContainer";
            this.Size = new System.Drawing.Size(1158, 858);
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).EndInit();
            this.navigationBarPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
