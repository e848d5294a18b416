using System.Drawing;
using System.Windows.Forms;
using Selmerel.WindowsControls;
using Infragistics.Win.UltraWinTabControl;

namespace Selmerel.TransferControls
{
    public partial class ProfileViewerControl
    {
        private System.ComponentModel.IContainer components;
        private BaseTabControl baseTabControl;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage2;
        private UltraTabPageControl ultraTabPageControl1;
        private TransferLogControl transferLogControl;
        private UltraTabPageControl ultraTabPageControl2;
        private LogFileStatisticsControl logFileStatisticsControl;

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
            UltraTab dataProfileTab = new UltraTab();
            UltraTab errorsTab = new UltraTab();
            ultraTabPageControl2 = new UltraTabPageControl();
            logFileStatisticsControl = new LogFileStatisticsControl();
            ultraTabPageControl1 = new UltraTabPageControl();
            transferLogControl = new TransferLogControl();
            baseTabControl = new BaseTabControl();
            ultraTabSharedControlsPage1 = new UltraTabSharedControlsPage();
            ultraTabSharedControlsPage2 = new UltraTabSharedControlsPage();
            ultraTabPageControl2.SuspendLayout();
            ultraTabPageControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)baseTabControl).BeginInit();
            baseTabControl.SuspendLayout();
            SuspendLayout();
            // 
            // ultraTabPageControl2
            // 
            ultraTabPageControl2.Controls.Add(logFileStatisticsControl);
            ultraTabPageControl2.Location = new Point(1, 23);
            ultraTabPageControl2.Name = "ultraTabPageControl2";
            ultraTabPageControl2.Size = new Size(829, 578);
            // 
            // logFileStatisticsControl
            // 
            logFileStatisticsControl.AllowSkinning = true;
            logFileStatisticsControl.BackColor = SystemColors.Window;
            logFileStatisticsControl.Dock = DockStyle.Fill;
            logFileStatisticsControl.Location = new Point(0, 0);
            logFileStatisticsControl.LogFilePath = null;
            logFileStatisticsControl.Name = "logFileStatisticsControl";
            logFileStatisticsControl.ShowDBStats = false;
            logFileStatisticsControl.Size = new Size(829, 578);
            logFileStatisticsControl.TabIndex = 0;
            // 
            // ultraTabPageControl1
            // 
            ultraTabPageControl1.Controls.Add(transferLogControl);
            helpProvider.SetHelpKeyword(ultraTabPageControl1, "Details.htm");
            helpProvider.SetHelpNavigator(ultraTabPageControl1, HelpNavigator.Topic);
            ultraTabPageControl1.Location = new Point(-10000, -10000);
            ultraTabPageControl1.Name = "ultraTabPageControl1";
            helpProvider.SetShowHelp(ultraTabPageControl1, true);
            ultraTabPageControl1.Size = new Size(829, 546);
            // 
            // transferLogControl
            // 
            transferLogControl.AllowSkinning = true;
            transferLogControl.BackColor = SystemColors.Window;
            transferLogControl.Dock = DockStyle.Fill;
            transferLogControl.Location = new Point(0, 0);
            transferLogControl.LogFilePath = "";
            transferLogControl.LogLevelType = Selmerel.Transfer.LogLevelType.ErrorsAndWarnings;
            transferLogControl.Name = "transferLogControl";
            transferLogControl.SettingName = "";
            transferLogControl.Size = new Size(829, 546);
            transferLogControl.TabIndex = 0;
            transferLogControl.TransferSetting = null;
            // 
            // baseTabControl
            // 
            baseTabControl.BackColor = SystemColors.Window;
            baseTabControl.Controls.Add(ultraTabSharedControlsPage1);
            baseTabControl.Controls.Add(ultraTabSharedControlsPage2);
            baseTabControl.Controls.Add(ultraTabPageControl1);
            baseTabControl.Controls.Add(ultraTabPageControl2);
            baseTabControl.Dock = DockStyle.Fill;
            baseTabControl.Location = new Point(0, 0);
            baseTabControl.Name = "baseTabControl";
            baseTabControl.SharedControlsPage = ultraTabSharedControlsPage1;
            baseTabControl.Size = new Size(833, 604);
            baseTabControl.TabIndex = 2;
            dataProfileTab.TabPage = ultraTabPageControl2;
            dataProfileTab.Text = "Data Profile";
            errorsTab.TabPage = ultraTabPageControl1;
            errorsTab.Text = "Errors and Warnings";
            baseTabControl.Tabs.AddRange(new UltraTab[] { dataProfileTab, errorsTab });
            // 
            // ultraTabSharedControlsPage1
            // 
            ultraTabSharedControlsPage1.Location = new Point(-10000, -10000);
            ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            ultraTabSharedControlsPage1.Size = new Size(829, 578);
            // 
            // ultraTabSharedControlsPage2
            // 
            ultraTabSharedControlsPage2.Location = new Point(-10000, -10000);
            ultraTabSharedControlsPage2.Name = "ultraTabSharedControlsPage2";
            ultraTabSharedControlsPage2.Size = new Size(829, 513);
            // 
            // ProfileViewerControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(baseTabControl);
            helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            Name = "ProfileViewerControl";
            helpProvider.SetShowHelp(this, true);
            Size = new Size(833, 604);
            ultraTabPageControl2.ResumeLayout(false);
            ultraTabPageControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)baseTabControl).EndInit();
            baseTabControl.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
