/*
 * Document window listing health information for the servers in a cluster. ShowDataAsync fetches
 * the entries from the server, and the ServerHealthInfos setter passes them on to the list
 * control, which also holds a back reference to this window.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface.WPF;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for DocumentWindowServerHealthMonitoringInfoWPF.xaml
    /// </summary>
    public partial class DocumentWindowServerHealthMonitoringInfoWPF : DocumentWindowServerBaseWPF, IClusterWindow
    {
        public DocumentWindowServerHealthMonitoringInfoWPF(IDocumentWindow holder) : base(holder, false)
        {
            InitializeComponent();

            serverHealthInfoListControl.DocumentWindowServerHealthMonitoringInfo = this;

            // If the localized text is null, the first title is an empty string; OnClusterInfoSet
            // later replaces it with the text followed by the cluster display name.
            Text = String.Format(Strings.ServerClusterMonitor ?? "");
        }

        private ServerHealthInfo[] _ServerHealthInfos;

        public ServerHealthInfo[] ServerHealthInfos
        {
            get { return _ServerHealthInfos; }
            set
            {
                _ServerHealthInfos = value;
                serverHealthInfoListControl.ServerHealthInfos = value;
            }
        }

        public async Task ShowDataAsync()
        {
            ServerHealthInfos = await ServerAsync.GetServerHealthInfosAsync();
        }

        protected override void OnClusterInfoSet()
        {
            base.OnClusterInfoSet();

            Text = String.Format(Strings.ServerClusterMonitor + ClusterInfo.DisplayName);

          
        }
    }
}
