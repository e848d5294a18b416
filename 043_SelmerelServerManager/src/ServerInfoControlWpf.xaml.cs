/*
 * Shows the status of one server. Assigning ServerInfo stores it, fills the labels through
 * RefreshView and hands its license and diagnostic data to the nested license control. Two detail
 * buttons open a table dialog on the connection or open-file details, or a message when there are
 * none. Both buttons are hidden in cloud deployments, and RefreshView disables them when the
 * client has no current server name. LocalizeStrings sets the captions from the shared localized
 * string table.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public partial class ServerInfoControlWpf : BaseUserControlWPF
    {
        // Inside Selmerel.ServerManager the name Controls means the namespace; the strings are Localizable.Controls.
        private static Selmerel.Localization.LocControls Controls => Selmerel.Localization.Localizable.Controls;
        /// <summary>
        /// Backing field for ServerInfo. It is null until a caller assigns a value, and RefreshView
        /// dereferences it without a check.
        /// </summary>
        private ServerInfo _ServerInfo;
        
        public ServerInfoControlWpf()
        {
            InitializeComponent();
            // Outside the designer the warning icon is loaded. ServerInfo is still null at this
            // point, so the null-conditional chain falls back to false and the icon starts hidden.
            if (!DesignMode)
            {
                PictureBoxWarn.Source = IconManager.GetImage(Images.Warning16);
                PictureBoxWarn.Visibility = ServerInfo?.CPUCountExceeded ?? false ? Visibility.Visible : Visibility.Hidden;
            }
            
            // Cloud deployments hide both detail buttons. RefreshView later changes only their
            // IsEnabled, so they stay hidden.
            if (JaldaLinContext.IsCloudDeployment)
            {
                ButtonOpenFileDetail.Visibility = Visibility.Hidden;
            }

            if (JaldaLinContext.IsCloudDeployment)
            {
                ButtonDbConnectionDetail.Visibility = Visibility.Hidden;
            }
        }

        public ServerInfo ServerInfo
        {
            get { return _ServerInfo; }
            set
            {
                // The field must be set before RefreshView runs, because RefreshView reads the
                // property. A null value clears only the license control and leaves the labels
                // showing the previous server.
                _ServerInfo = value;
                if (_ServerInfo != null)
                {
                    RefreshView();
                    LicenseInfoControl1.LicenseInfo = ServerInfo.LicenseInfo;
                    LicenseInfoControl1.DiagnosticInfo = ServerInfo.ProviderDiagnosticInfo;
                }
                else
                {
                    LicenseInfoControl1.LicenseInfo = null;
                    LicenseInfoControl1.DiagnosticInfo = null;
                }
                
            }
        }

        /// <summary>
        /// Copies each field of the current ServerInfo into its label, so callers must ensure
        /// ServerInfo is not null. Counts are shown with ToString and uptime with GetDisplayString.
        /// </summary>
        protected override void RefreshView()
        {
            LabelServiceName.Content = ServerInfo.Name;
            LabelVersion.Content = ServerInfo.Version;
            LabelIs64Bit.Content = ServerInfo.Is64Bit ? "Yes" : "No";
            LabelMachineName.Content = ServerInfo.Host;
            LabelOperatingSystem.Content = ServerInfo.OperatingSystem;
            LabelCpuCount.Content = ServerInfo.CPUCount.ToString();
            LabelUpTime.Content = ServerInfo.UpTime.GetDisplayString();
            LabelThreadCount.Content = ServerInfo.ThreadCount.ToString();
            LabelDbConnections.Content= ServerInfo.DbConnections.ToString();
            LabellQueuedJobs.Content = ServerInfo.QueuedJobs.ToString();
            LabelRunningJobs.Content = ServerInfo.JobsRunning.ToString();
            Label1FileStreams.Content = ServerInfo.FileStreams.ToString();
            // FlowLayoutPanel1 shows only when CPUCountExceeded is true. Hidden still reserves its
            // layout space, unlike Collapsed.
            FlowLayoutPanel1.Visibility = ServerInfo.CPUCountExceeded ? Visibility.Visible : Visibility.Hidden;
            // Any false IsRestServer is shown as Remoting, since only two protocol texts exist.
            LabelConnectionProtocol.Content = ServerInfo.IsRestServer ? "REST" : "Remoting";
            LabelIsQaOrInstFlagOn.Visibility = ServerInfo.IsQaOrInstFlagOn ? Visibility.Visible : Visibility.Hidden;
            // Both buttons follow the client's current server, not this ServerInfo. They are
            // enabled only when that server reports a name.
            ButtonDbConnectionDetail.IsEnabled = ButtonOpenFileDetail.IsEnabled = !IsServerDown();

        }

        /// <summary>
        /// Opens a modal grid of the active connection details converted to a table. If ServerInfo
        /// or its details are null, it shows an info box instead. The return keeps the message from
        /// appearing after the dialog closes.
        /// </summary>
        private void buttonDbConnectionDetail_Click(object sender, EventArgs e)
        {
            if (ServerInfo?.ActiveConnectionDetail != null)
            {
                var activeConnectionForm = new ActiveConnectionDetailFormWPF();
                activeConnectionForm.SetData(ServerInfo.ActiveConnectionDetail.ToDataTable());
                activeConnectionForm.ShowDialog();
                return;
            }

            InfoBoxWPF.Show(Messages.NoActiveConnectionDetailsAvailable.Text);
        }

        private void buttonOpenFileDetail_Click(object sender, EventArgs e)
        {
            if (ServerInfo?.OpenFileDetail != null)
            {
                // The same dialog class is reused for open files, with only its title replaced.
                var activeConnectionForm = new ActiveConnectionDetailFormWPF{ Title = Strings.OpenFileDetails };
                activeConnectionForm.SetData(ServerInfo.OpenFileDetail.ToDataTable());
                activeConnectionForm.ShowDialog();
                return;
            }

            // Uses a plain MessageBox here, unlike the info box used for missing connection
            // details.
            MessageBox.Show(Messages.NoFileDetailsAvailable.Text);
        }

        private bool IsServerDown()
        {
            // Any null step in the chain, from the server list down to the name, counts as down.
            // For example, a current server whose ServerInfo is null gives true.
            return JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null;
        }

        protected override void LocalizeStrings()
        {
            // Base localization runs first. Then each group box header, label and button caption
            // is read from the localized controls table.
            base.LocalizeStrings();
            GroupBoxServerInfo.Header = Controls.ServerInfoControl_groupBoxServerInfo_Text;
            LabelIs64Bit.Content = Controls.ServerInfoControl_labelIs64Bit_Text;
            Label2.Content = Controls.ServerInfoControl_label2_Text;
            LabelVersion.Content = Controls.ServerInfoControl_labelVersion_Text;
            Label3.Content = Controls.ServerInfoControl_label3_Text;
            LabelServiceName.Content = Controls.ServerInfoControl_labelServiceName_Text;
            Label1.Content = Controls.ServerInfoControl_label1_Text;
            GroupBoxLicensingInformation.Header = Controls.ServerInfoControl_groupBoxLicensingInformation_Text;
            GroupBoxSystem.Header = Controls.ServerInfoControl_groupBoxSystem_Text;
            LabelCpuCount.Content = Controls.ServerInfoControl_labelCpuCount_Text;
            LabelOperatingSystem.Content = Controls.ServerInfoControl_labelOperatingSystem_Text;
            Label7.Content = Controls.ServerInfoControl_label7_Text;
            Label6.Content = Controls.ServerInfoControl_label6_Text;
            Label5.Content = Controls.ServerInfoControl_label5_Text;
            LabelMachineName.Content = Controls.ServerInfoControl_labelMachineName_Text;
            GroupBoxResourcesUsed.Header = Controls.ServerInfoControl_groupBoxResourcesUsed_Text;
            Label4.Content= Controls.ServerInfoControl_label4_Text;
            ButtonDbConnectionDetail.Content = Controls.ServerInfoControl_buttonDbConnectionDetail_Text;
            LabelRunningJobs.Content= Controls.ServerInfoControl_labelRunningJobs_Text;
            Label20.Content = Controls.ServerInfoControl_label20_Text;
            Label17.Content = Controls.ServerInfoControl_label17_Text;
            LabelThreadCount.Content = Controls.ServerInfoControl_labelThreadCount_Text;
            LabellQueuedJobs.Content = Controls.ServerInfoControl_labellQueuedJobs_Text;
            LabelDbConnections.Content= Controls.ServerInfoControl_labelDbConnections_Text;
            Label13.Content = Controls.ServerInfoControl_label13_Text;
            Label14.Content = Controls.ServerInfoControl_label14_Text;
            Label15.Content = Controls.ServerInfoControl_label15_Text;
            LabelUpTime.Content = Controls.ServerInfoControl_labelUpTime_Text;
            LabelExceededLicense.Content= Controls.ServerInfoControl_labelExceededLicense_Text;
            Label21.Content = Controls.ServerInfoControl_label21_Text;
        }
    }
}
