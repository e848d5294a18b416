/*
 * View models for the server explorer tree: a top group node, a loading placeholder, cluster nodes
 * and server nodes. AssignImages calls a virtual hook in which each subclass sets its ImageKey. A
 * server node picks its image from its connection host, its listening flag and its status.
 * SetTextAndToolTipText moves to the UI thread, replaces the status with Disconnected when no
 * server is connected, and skips updates that change nothing.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using static Selmerel.Localization.Localizable;
using ServerConstants = Selmerel.DataContracts.ServerConstants;

namespace Selmerel.ServerManager;

/// <summary>
/// AssignImages is the public entry point. Subclasses override AssignImagesImp, which does nothing
/// by default.
/// </summary>
public abstract class BaseNodeWPF : TreeViewNodeViewModel
{
    protected BaseNodeWPF(string text, TreeViewBaseWPF treeView)
        : base(text, treeView)
    {

    }

    public void AssignImages()
    {
        AssignImagesImp();
    }

    protected virtual void AssignImagesImp() { }
}

public class TopNodeWPF : BaseNodeWPF
{
    public TopNodeWPF(TreeViewBaseWPF treeView)
        : base(Strings.ServerConnections, treeView)
    {
        AssignImages();
    }

    protected override void AssignImagesImp()
    {
        ImageKey = Strings.ServerGroup;
    }
}

/// <summary>
/// The SurrogateNode key is how AddNodeToTopNode finds this node and removes it.
/// </summary>
public class PlaceHolderNodeWPF : BaseNodeWPF
{
    public PlaceHolderNodeWPF(TreeViewBaseWPF treeView)
        : base(Strings.PlaceHolderForLoading, treeView)
    {
        ImageKey = Strings.ServerGroup;
        ToolTip = Strings.PlaceHolderForLoading;
        Key = Strings.SurrogateNode;
    }
}

public class ClusterNodeWPF : BaseNodeWPF
{
    public ClusterInfo ClusterInfo { get; }

    public ClusterNodeWPF(ClusterInfo info, TreeViewBaseWPF treeView)
        : base(info.DisplayName, treeView)
    {
        // The display name doubles as Key, and AddNodeToTree matches server nodes to clusters by
        // it.
        Key = info.DisplayName;
        ClusterInfo = info;
        AssignImages();
    }

    protected override void AssignImagesImp()
    {
        ImageKey = Strings.ServerGroup;
    }
}

public partial class ServerNodeWPF : BaseNodeWPF
{
    private ServerConnection _Connection;
    public bool IsServerListening { get; set; }
    public ServerMonitoringStatus Status;

    public ServerNodeWPF(ServerConnection connection, TreeViewBaseWPF treeView) : base(connection.ToString(), treeView)
    {
        Connection = connection;
        AssignImages();
    }

    public ServerConnection Connection
    {
        get => _Connection;

        // An in-process host is treated as running and listening as soon as it is assigned, so it
        // needs no monitoring info.
        private set
        {
            _Connection = value;

            if (Connection != null && Connection.Host == ServerConstants.InprocServerName)
            {
                Status = ServerMonitoringStatus.Running;
                IsServerListening = true;
            }
        }
    }

    protected override void AssignImagesImp()
    {
        // Skipped while the process or the client is shutting down, so images are not changed on a
        // closing tree.
        if (Environment.HasShutdownStarted || JaldaLinContext.TerminationRequested)
            return;

        if (Connection == null)
            return;
        
        if (Connection.Host == ServerConstants.InprocServerName)
        {
            ImageKey = ServerConstants.InprocServerName;
            return;
        }

        // Example: listening with LicenseError gives "ServerError". Listening with Disconnected
        // falls to "ServerStopped". When not listening, the image is "ServerStopped" whatever the
        // status.
        ImageKey = IsServerListening
            ? (Status switch
            {
                ServerMonitoringStatus.Running => "ServerRunning",
                ServerMonitoringStatus.DatabaseConnectionError => "ServerError",
                ServerMonitoringStatus.LicenseError => "ServerError",
                ServerMonitoringStatus.StorageError => "ServerError",
                ServerMonitoringStatus.CacheStorageError => "ServerError",
                ServerMonitoringStatus.UnknownError => "ServerError",
                _ => "ServerStopped"
            })
            : "ServerStopped";
    }

    private delegate void TextAndToolTipTextSetter(string text, string tooltiptext, ServerMonitoringStatus status);

    public void SetTextAndToolTipText(string text, string tooltipTtext, ServerMonitoringStatus status)
    {
        if (TreeView == null || JaldaLinContext.TerminationRequested)
            return;

        if (TreeView?.Dispatcher?.CheckAccess() == false)
        {
            // Dispatcher.Invoke runs this same method synchronously on the UI thread with the same
            // arguments.
            TreeView.Dispatcher.Invoke(new TextAndToolTipTextSetter(SetTextAndToolTipText), text, tooltipTtext, status);
            return;
        }

        // When IsServerDown is true, the status and tooltip given by the caller are replaced.
        // Otherwise a Disconnected or NotReachable status leaves the node as it was.
        if (IsServerDown())
        {
            status = ServerMonitoringStatus.Disconnected;
            tooltipTtext = Localizable.Messages.ServerIsNotConnected_PleaseConnectToAServer.Text;
        }
        else if(IsServerDownFromServerExplorer(status))
            return;

        // Nothing changes when the text, tooltip and status all match the current values.
        if (Text == text)
        {
            // already set
            if (ToolTip != null && ToolTip.ToString() == tooltipTtext && Status == status)
                return;
        }

        // Cloud deployments show the tenant name, falling back to the text when it is null.
        HeaderText = JaldaLinContext.IsCloudDeployment
            ? JaldaLinContext.Client.TenantName ?? text
            : text;

        ToolTip = string.IsNullOrWhiteSpace(tooltipTtext) ? text : tooltipTtext;
        Status = status;

        AssignImages();
    }

    /// <summary>
    /// Returns false for preview or embedded licenses, and for a cloud server marked NotReachable.
    /// Otherwise the server counts as down when the current server reports no server name.
    /// </summary>
    public bool IsServerDown()
    {
        bool isEmbededOrFreeLicense = JaldaLinContext.Client.LicenseManager.AllowClientPreview || PackageHelper.IsEmbeddedServer(JaldaLinContext.Client.LicenseManager);
        bool isServerDown = JaldaLinContext.IsCloudDeployment && JaldaLinContext.Client.Servers?.Current?.ServerInfo?.Status == ServerMonitoringStatus.NotReachable;

        if (isServerDown || isEmbededOrFreeLicense)
            return false;
                
        return JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null;
    }

    private static bool IsServerDownFromServerExplorer(ServerMonitoringStatus status)
    {
        return status == ServerMonitoringStatus.Disconnected || status == ServerMonitoringStatus.NotReachable;
    }
}
