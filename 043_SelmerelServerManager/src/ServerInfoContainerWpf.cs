/*
 * Hosts a server information view with its own toolbar and keeps its ServerInfo in step with the
 * inner serverInfoControl. A caller drives OnTimerTick, which refreshes command states and, on
 * seconds divisible by 5, reloads details through ServerAsync. RefreshProperties skips overlapping
 * runs and stops silent retries once an error message is stored.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for ServerInfoContainerWpf.xaml
    /// </summary>
    public partial class ServerInfoContainerWpf : BaseUserControlWPF
    {
        public ServerInfoContainerWpf()
        {
            InitializeComponent();
            if (DesignMode)
                return;

            BuildToolbar();
            Loaded += ServerInfoContainerWpf_Loaded;
        }

        private void ServerInfoContainerWpf_Loaded(object sender, RoutedEventArgs e)
        {
            // Reassigning the field through the setter pushes any value set before load into the
            // inner control.
            ServerInfo = _ServerInfo;
        }
        
        #region Properties
        private ServerInfo _ServerInfo;

        public ServerInfo ServerInfo
        {
            get { return _ServerInfo; }
            // The setter always forwards the value, including null, to serverInfoControl.
            set
            {
                _ServerInfo = value;
                serverInfoControl.ServerInfo = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Performs any actions on timer's tick event.
        /// </summary>
        public async void OnTimerTick()
        {
            UpdateServerInfo();
            IdeManager.Instance.RefreshEnabledDisabled(ToolBarServerInfo.CommandLinks);
        }
        
        private async void UpdateServerInfo()
        {
            // Refreshes only when the clock's second is 0, 5, 10 and so on up to 55; a tick at
            // second 15 refreshes, one at second 16 does not.
            if(DateTime.Now.Second % 5 == 0)
            {
                await RefreshProperties(false);
            }
        }

        protected override void RefreshView()
        {
        }

        private void BuildToolbar()
        {
            var factory = new ServerToolbarBuilder();
            factory.BuildServerInfoToolBar(ToolBarServerInfo, this);
        }

        private bool _isRefreshing = false;
        internal async Task RefreshProperties(bool showMessageBox)
        {
            // Drops the call while a refresh is still running.
            if(_isRefreshing) 
                return;

            // A silent refresh is skipped once an error message is stored, so timer retries stop
            // until a successful refresh with showMessageBox true replaces ServerInfo.
            if(!showMessageBox)
            {
                var serverInfo = ServerInfo;
                
                if (serverInfo?.ErrorMessage != null)
                    return;
            }

            try
            {
                _isRefreshing = true;

                // Going through the setter also updates the inner control.
                ServerInfo = await ServerAsync.GetServerInfoDetailedAsync(null);
            }
            catch (Exception ex)
            {
                if (showMessageBox)
                    InfoBoxWPF.ShowError(this, ex);
                else
                {
                    // A silent failure is kept as the info's error message, which blocks later
                    // silent refreshes.
                    if (ServerInfo != null)
                        ServerInfo.ErrorMessage = ex.Message;
                }
            }
            finally
            {
                _isRefreshing = false;
            }
        }
        #endregion

        /// <summary>
        /// This method localizes the strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            ToolBarServerInfo.Text = Localizable.Controls.ServerInfoContainer_toolBarServerInfo_Text;
        }
    }
}
