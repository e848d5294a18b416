/*
 * Document window showing a server's information through a container control, whose toolbar and
 * state are refreshed on each base timer tick.
 */
using System;
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.UserInterface.WPFWrappers.Commands;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for DocumentWindowServerInfoWpf.xaml
    /// </summary>
    public partial class DocumentWindowServerInfoWpf : DocumentWindowServerBaseWPF
    {
        private ServerInfo _serverInfo;

        public DocumentWindowServerInfoWpf(IDocumentWindow holder)
            : base(holder, isStatic: false)
        {
            InitializeComponent();

            // In cloud deployments the name comes only from ServerInfo. Otherwise Server.Name is
            // used first, falling back to ServerInfo.ServerName. A null name leaves the title as
            // the localized text alone.
            var serverName = JaldaLinContext.IsCloudDeployment ? Server?.ServerInfo?.ServerName :
                             (Server?.Name ?? Server?.ServerInfo?.ServerName);

            Text = String.Format(Selmerel.Localization.Localizable.Strings.ServerInfo + serverName);
        }

        public ServerInfo ServerInfo { 
            get => _serverInfo; 
            set
            {
                _serverInfo = value;
                serverInfoContainer1.ServerInfo = value;
            }
        }

        protected override void OnTimerTick()
        {
            base.OnTimerTick();

            // Refreshes the enabled state of the toolbar commands before passing the tick on to
            // the container.
            IdeManager.Instance.RefreshEnabledDisabled(serverInfoContainer1.ToolBarServerInfo.CommandLinks);
            serverInfoContainer1.OnTimerTick();
        }
    }
}
