/*
 * Server component that owns the host's AdmDbServer. On start it creates a server from the host
 * and the project deployment, stores it on the host, and starts it on a thread-pool task so
 * OnStart returns without waiting. Start failures are reported through RaiseErrorEvent instead of
 * being thrown. Each Pulse is forwarded to the server, and disposal disposes the server before the
 * base component.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.AdmServer;

namespace Selmerel.Transfer.Server;

internal class ServerComponentVirtualDataModel : ServerComponentBase
{
    private readonly ServerComponentProjectDeployment _ServerComponentProjectDeployment;

    public ServerComponentVirtualDataModel(
        IServerComponentHost host,
        ServerComponentProjectDeployment serverComponentProjectDeployment)
        : base(host, null)
    {
        _ServerComponentProjectDeployment = serverComponentProjectDeployment;
        PulseCount = 2;
    }

    /// <summary>
    /// Null when the host holds no server or one of another type, which turns Pulse and Dispose
    /// into no-ops.
    /// </summary>
    private AdmDbServer? AdmServer => Host.AdmDbServer as AdmDbServer;

    protected override ServerComponentTypes ComponentType => ServerComponentTypes.VirtualDataModel;

    // NOTE: when VDM Info has changed, all servers need to restart VDM
    protected override DateTime TableLastModified => Host.LastUpdateDates.VirtualDataModelInfo;

    protected override void Pulse()
    {
        AdmServer?.Pulse();
    }

    protected override void OnStart()
    {
        base.OnStart();
        Host.AdmDbServer = new AdmDbServer(Host, _ServerComponentProjectDeployment);
        Task.Run(() =>
        {
            try
            {
                // Reads Host.AdmDbServer when the task runs, so this starts whatever server the
                // host holds at that moment.
                Host.AdmDbServer.Start();
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(new(ex));
            }
        });
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
            AdmServer?.Dispose();

        base.Dispose(disposing);
    }
}
