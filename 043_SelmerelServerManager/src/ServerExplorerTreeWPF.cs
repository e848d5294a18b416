/*
 * Builds the server explorer tree: one top node, an optional cluster node and a server node for
 * the current server connection. RefreshView is the entry point; it saves the tree state, runs
 * RebuildTree and restores that state. RebuildTree asks the server for its monitoring info, checks
 * the tenant when a user is logged in, then moves onto the UI thread to replace the whole tree.
 * The last monitoring info is kept in a field so that BuildTopNode can redraw the server node
 * after a failure. If there is no info yet, it shows a loading placeholder instead.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.ImageList;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;
using System.Windows.Controls;
using System.Windows.Input;
using ServerConstants = Selmerel.DataContracts.ServerConstants;

namespace Selmerel.ServerManager;

public class ServerExplorerTreeWPF : TreeViewBaseWPF
{
    /// <summary>
    /// Stops a second refresh from starting while one is running. RefreshView sets it and clears
    /// it, and PostBuildTree also clears it when a rebuild ends.
    /// </summary>
    private bool _Refreshing;
    /// <summary>
    /// Last monitoring info read from the server. It is assigned only when GetServerInfoAsync
    /// returns, so after a failed call it still holds the previous refresh's info.
    /// </summary>
    private ServerMonitoringInfo? _MonitoringInfo;

    public ServerExplorerTreeWPF() { }

    protected override void HandeTreeViewNodeMouseUp(object sender, MouseButtonEventArgs e)
    {
    }

    /// <summary>
    /// Tree state is saved from the current top node before RebuildTree replaces the nodes. It is
    /// then loaded onto the top node that exists after the rebuild.
    /// </summary>
    internal async Task RefreshView()
    {
        if (_Refreshing)
            return;

        if (JaldaLinContext.TerminationRequested)
            return;

        _Refreshing = true;
        SaveTreeState(TopNode, true);
        await RebuildTree();
        LoadTreeState(TopNode);
        _Refreshing = false;
    }

    /// <summary>
    /// Returns at once when no server is selected. Any exception after that is caught, and the
    /// finally block always runs PostBuildTree on the UI thread, even after the early return when
    /// the transfer is not an async proxy.
    /// </summary>
    private async Task RebuildTree()
    {
        if (JaldaLinContext.Client.Servers.Current == null)
            return;
        
        var connection = new ServerConnection(JaldaLinContext.Client.Servers.CurrentServerUri);
        bool hasBuildTopNode = false;
        try
        {
            if (JaldaLinContext.Client.Servers.CreateTransfer(connection.URI, connection.Timeout) is not ITransferServerProxyAsync proxy)
                return;

            // The info is stored in the field as well as the local, so the catch block's
            // BuildTopNode can use it if a later step fails.
            var serverInfo = _MonitoringInfo = await proxy.GetServerInfoAsync();

            string errorMessage = "";
            // The tenant is checked only for a logged-in user and a running server. A missing
            // tenant gives the deleted message, an inactive one the stopped message, and a
            // ServiceException passes its own message through. Otherwise errorMessage stays empty.
            if (JaldaLinContext.IsUserLoggedIn && serverInfo.Status == ServerMonitoringStatus.Running)
            {
                try
                {
                    var tenantInfo = (await JaldaLinContext.MultiTenantServer.LoadTenantsAsync(
                        new()
                        {
                            Name = TenantContext.TenantName
                        })).FirstOrDefault();

                    errorMessage = tenantInfo == null
                       ? Localizable.Messages.TheServerIsDeleted.Text
                       : !tenantInfo.IsActive
                           ? Localizable.Messages.TheServerIsStopped.Text
                           : "";
                }
                catch (ServiceException e)
                {
                    errorMessage = e.Message;
                }
            }

            await BuildTopNode();
            hasBuildTopNode = true;

            // Tree items are bound to the WPF control, so the node work is marshalled to the
            // dispatcher. Unwrap waits for the async lambda itself, not only for its first await.
            if (!Dispatcher.CheckAccess())
            {
                await Dispatcher.InvokeAsync(async () =>
                {
                    await AddNodeToTopNode(connection, serverInfo, TenantContext.TenantName, errorMessage);
                }).Task.Unwrap();
            }
            else
                await AddNodeToTopNode(connection, serverInfo, TenantContext.TenantName, errorMessage);
        }
        catch
        {
            // If the failure came before the top node was built, the tree is still rebuilt. It
            // then shows the last known server info, or the placeholder if there has been none.
            if (!hasBuildTopNode)
                await BuildTopNode();
        }
        finally
        {
            if (!Dispatcher.CheckAccess())
                Dispatcher.Invoke(new VoidAction(PostBuildTree));
            else
                PostBuildTree();
        }
    }

    private void BuildPlaceHolder(TopNodeWPF node)
    {
        node.TreeItems.Add(new PlaceHolderNodeWPF(this));
    }

    /// <summary>
    /// Calls itself again on the dispatcher when it runs off the UI thread. With stored info, the
    /// top node built here is replaced again by the one AddNodeToTopNode creates.
    /// </summary>
    private async Task BuildTopNode()
    {
        if (!Dispatcher.CheckAccess())
        {
            await Dispatcher.InvokeAsync(async () =>
            {
                await BuildTopNode();
            }).Task.Unwrap();

            return;
        }

        var topNode = new TopNodeWPF(this);
        BuildTopNode(topNode);

        if (_MonitoringInfo != null)
            await AddNodeToTopNode(new ServerConnection(JaldaLinContext.Client?.Servers?.CurrentServerUri),
                _MonitoringInfo, TenantContext.TenantName);
        else
            BuildPlaceHolder(topNode);
    }

    private void PostBuildTree()
    {
        _Refreshing = false;
    }

    /// <summary>
    /// Clears the tree and rebuilds it from a new top node. It removes the placeholder, adds a
    /// cluster node outside cloud deployments, then builds a server node whose image and tooltip
    /// come from serverInfo and error.
    /// </summary>
    private async Task AddNodeToTopNode(ServerConnection connection, ServerMonitoringInfo serverInfo, string tenantName, string error = "")
    {
        var topNode = new TopNodeWPF(this);
        BuildTopNode(topNode);
        BuildPlaceHolder(topNode);

        // BuildTopNode has just cleared TreeItems and added topNode, so index 0 is that new node.
        var tree = TreeItems[0] as TopNodeWPF;

        var surrogateNodes = new List<TreeViewNodeViewModel>();

        foreach (var item in tree!.TreeItems)
        {
            if (item is TreeViewNodeViewModel surrogateNode && surrogateNode.Key == Localizable.Strings.SurrogateNode)
                surrogateNodes.Add(surrogateNode);
        }

        foreach (var node in surrogateNodes)
            tree.TreeItems.Remove(node);

        // An empty or blank ClusterDisplayName becomes "DEFAULT". This name is the Key that
        // AddNodeToTree later uses to find the cluster node.
        string clusterName = string.IsNullOrWhiteSpace(serverInfo.ClusterDisplayName)
                    ? "default".ToUpper() : serverInfo.ClusterDisplayName;

        var clusterNodes = new List<TreeViewNodeViewModel>();

        foreach (var item in tree.TreeItems)
        {
            if (item is (TreeViewNodeViewModel { Key: var key } n) && key == clusterName)
                clusterNodes.Add(n);
        }

        // In cloud deployments no cluster node is added; AddNodeToTree then puts the server node
        // straight under the top node.
        if (clusterNodes.Count == 0 && !JaldaLinContext.IsCloudDeployment)
        {
            var clusterInfo = new ClusterInfo
            {
                DisplayName = clusterName,
                FullName = serverInfo.ClusterName
            };

            tree.TreeItems.Add(new ClusterNodeWPF(clusterInfo, this));
        }

        var serverNodes = new List<TreeViewNodeViewModel>();

        if (!string.IsNullOrEmpty(clusterName))
        {
            foreach (var item in tree.TreeItems)
            {
                if (!(item is TreeViewNodeViewModel { Key: var key } n && key == clusterName))
                    continue;

                foreach(var _ in n.TreeItems)
                {
                    if (item is TreeViewNodeViewModel && n.Key == clusterName)
                        serverNodes.Add(n);
                }

                break;
            }
        }

        if (serverNodes is { Count: 0 })
        {
            // Example: with an empty error and ErrorInfo null, the image is "ServerRunning" and
            // the tooltip is the URI. A non-empty error gives "ServerError" and uses the error as
            // the tooltip.
            var node = new ServerNodeWPF(connection, this)
            {
                ToolTip = !string.IsNullOrWhiteSpace(error)
                    ? error : connection.URI,

                IsServerListening = serverInfo.Status != ServerMonitoringStatus.NotReachable

                , Status = serverInfo.Status,

                ImageKey = string.IsNullOrWhiteSpace(error)
                        && serverInfo?.ErrorInfo == null
                            ? "ServerRunning" : "ServerError"
            };

            node.IsServerListening = serverInfo != null && serverInfo.Status != ServerMonitoringStatus.NotReachable;

            bool isAiFlowModule = JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleAiFlow");

            if (serverInfo != null)
            {
                var isDbConfigured = ServerDbConfigureHelper.IsDbConfigured;
                var isVectorDbConfigured = await LoadIsVectorDbConfiguredAsync();
                // Server-side error path. The tooltip is the ErrorInfo message, replaced by the
                // vector database message (with the status forced to DatabaseConnectionError) or
                // by a login prompt. The node keeps its existing text, and the method returns
                // after adding the node.
                if(serverInfo?.ErrorInfo != null)
                {
                    node.ImageKey = "ServerError";
                    var msg = serverInfo?.ErrorInfo?.Message;
                    if (isDbConfigured)
                    {
                        if (!isVectorDbConfigured && isAiFlowModule)
                        {
                            msg = Localizable.Messages.TheServerCannotConnectToTheClusterVectorDatabase_PleaseUseConfigureServerMenuOptionToSupplyCredentialsForTheClusterVectorDatabase.Text;
                            serverInfo.Status = ServerMonitoringStatus.DatabaseConnectionError;
                        }
                        else if (!JaldaLinContext.IsUserLoggedIn)
                            msg = Localizable.Messages.PleaseLoginToAccessServer.Text;
                    }

                    node.SetTextAndToolTipText(node.Text, msg, serverInfo.Status);
                    AddNodeToTree(node, topNode, clusterName);
                    node.AssignImages();
                    return;
                }
                
                // Normal path. The tooltip starts from the status description and takes the same
                // vector-database and login overrides as the error path.
                var tooltipText = node.Status.GetDescription();

                if (isDbConfigured)
                {
                    if (!isVectorDbConfigured && isAiFlowModule)
                    {
                        tooltipText = Localizable.Messages.TheServerCannotConnectToTheClusterVectorDatabase_PleaseUseConfigureServerMenuOptionToSupplyCredentialsForTheClusterVectorDatabase.Text;
                        serverInfo.Status = ServerMonitoringStatus.DatabaseConnectionError;
                    }
                    else if (!JaldaLinContext.IsUserLoggedIn)
                        tooltipText = Localizable.Messages.PleaseLoginToAccessServer.Text;
                }

                // The alias is set before Connection.ToString() is taken as the node text.
                node.Connection.ServerAlias = serverInfo?.ServerName;
                node.SetTextAndToolTipText(node.Connection.ToString(),
                   tooltipText, serverInfo.Status);
            }

            AddNodeToTree(node, topNode, clusterName);
            node.AssignImages();
        }
    }

    /// <summary>
    /// Reads as false when there is no async server or the call throws, so a failed check shows the
    /// vector database message for AiFlow-licensed setups.
    /// </summary>
    private async Task<bool> LoadIsVectorDbConfiguredAsync()
    {
        try
        {
            if (JaldaLinContext.Client?.Servers?.CurrentAsync == null)
                return false;

            return await JaldaLinContext.Client.Servers.CurrentAsync.IsVectorDbConfiguredAsync();
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Outside the cloud, the node goes under the cluster whose Key equals clusterName. If no such
    /// child exists, the node is not added anywhere.
    /// </summary>
    private void AddNodeToTree(ServerNodeWPF node, TopNodeWPF topNode, string clusterName)
    {
        if (JaldaLinContext.IsCloudDeployment)
        {
            topNode.TreeItems?.Add(node);
        }
        else
        {
            var clusterNode = topNode.TreeItems.FirstOrDefault(n => n.Key == clusterName);
            clusterNode?.TreeItems.Add(node);
        }
    }

    /// <summary>
    /// Replaces every item in the tree with the single given top node and rebuilds the image list
    /// first, so the image keys resolve.
    /// </summary>
    private void BuildTopNode(TopNodeWPF topNode)
    {
        SetImages();

        TreeItems.Clear();
        TreeItems.Add(topNode);
    }

    private void SetImages()
    {
        this.ImageList = CreateImageList();
    }

    /// <summary>
    /// The keys here are the ImageKey strings that the node classes assign, such as
    /// "ServerRunning", "ServerError" and "ServerStopped".
    /// </summary>
    private ImageListWPF CreateImageList()
    {
        var list = new ImageListWPF()
        {
            Images =
            {
                {"Server", IconManager.GetIcon("Server16")},
                {ServerConstants.InprocServerName, IconManager.GetIcon("EmbedServer16")},
                {"ServerGroup", IconManager.GetIcon("ServerGroup16")},
                {"ServerStopped", IconManager.GetIcon("StopServer16")},
                {"ServerRunning", IconManager.GetIcon("StartServer16")},
                {"ServerError", IconManager.GetImage("Server16", ImageMode.Semitone)},
                {"ErrorAndWarinings", IconManager.GetIcon("ErrorAndWarinings")}
            }
        };

        return list;
    }

    protected override void ShowPopupMenu(TreeViewItem node)
    {
        var serverToolbarBuilder = new ServerToolbarBuilder();

        // The menu is chosen by the type of the clicked node's view model. Any other node, such as
        // the placeholder, gets no menu.
        var popupMenu = node.DataContext switch
        {
            ServerNodeWPF serverNode => serverToolbarBuilder.BuildServerMenu(),
            TopNodeWPF topNode => serverToolbarBuilder.BuildTopNodeMenu(),
            ClusterNodeWPF clusterNode => serverToolbarBuilder.BuildClusterMenu(),
            _ => null
        };

        if (popupMenu is null)
            return;

        popupMenu.Show(this);
    }

    /// <summary>
    /// Used with Dispatcher.Invoke to run PostBuildTree on the UI thread.
    /// </summary>
    private delegate void VoidAction();
}
