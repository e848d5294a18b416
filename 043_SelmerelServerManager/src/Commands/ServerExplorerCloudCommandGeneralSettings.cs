/*
 * Opens or focuses the general-settings document window for the current server and fills it with
 * detailed server info fetched asynchronously. The command is offered in the popup menu only for a
 * connected server that is either in-process, or listening and monitored. Server errors during the
 * fetch are shown in an error box.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public class ServerExplorerCloudCommandGeneralSettings : ServerExplorerCommandBase
{
    public ServerExplorerCloudCommandGeneralSettings()
    {
        Name = "General Settings";
        Descriptor = Localizable.Commands.ServerExplorerCloudCommandGeneralSettings;
        var image = IconManager.GetImage(Localizable.Images.LoadSettings);
        MenuImage
        = ToolbarImage = image;
        IsAsync = true;
    }

    public override bool PopupEnabled
    {
        get
        {
            if (SelectedServer != null)
            {
                // && binds tighter than ||, so this reads: in-process host, or (listening and
                // monitored). In either case the connection must also be Connected.
                if (SelectedServer.Connection.Host == ServerConstants.InprocServerName
                    || SelectedServer.IsServerListening &&
                    SelectedServer.Status != ServerMonitoringStatus.NotMonitored)
                    return SelectedServer.Connection.Status == ServerConnectionStatus.Connected;
            }

            return false;
        }
    }

    public override bool Enabled => !IsServerDown();

    protected override async Task PerformAsync()
    {
        try
        {
            var proxy = (ITransferServerProxyAsync)JaldaLinContext.Client.Servers.Current;
            if (JaldaLinContext.Client.Servers.Current == null) return;

            var documentWindowServerInfo
                = OpenServerDocument(typeof(DocumentWindowServerGeneralSettingsWPF), out bool isNewWindow)
                    as DocumentWindowServerGeneralSettingsWPF;
            ServerInfo serverInfo = await proxy.GetServerInfoDetailedAsync(null);
            // The info is fetched for a reused window too, but it is only assigned to a newly
            // opened one.
            if (isNewWindow)
                documentWindowServerInfo.ServerInfo = serverInfo;
        }
        catch (ServerException se)
        {
            InfoBoxWPF.ShowError(se);
        }
    }
}
