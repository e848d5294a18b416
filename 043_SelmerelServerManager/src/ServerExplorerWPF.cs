/*
 * Drives a dockable server explorer panel. It builds the toolbar and popup menus, then keeps the
 * server tree and each server node's status text up to date. On every timer tick it refreshes
 * command enabled states. After a number of ticks that depends on the connection, it reloads the
 * tree and walks all nodes depth-first to query each server node. Status work runs on the thread
 * pool through SafeExecuteAsync, and node text and tooltip changes are posted back through the
 * Dispatcher. The _Closing flag, set when the IDE form closes, and the context's
 * TerminationRequested flag stop the walks and suppress error dialogs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPF;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Timer = System.Windows.Forms.Timer;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// This class represents the base class for Server Explorer.
    /// </summary>
    public partial class ServerExplorerWPF : BaseDockableControlWithBannerWPF
    {
        /// <summary>
        /// This is a local variable used to determine when the application is closing.
        /// </summary>
        bool _Closing;
        
        /// <summary>
        /// This is a local variable used to determine when the tree needs to be rebuilt.
        /// </summary>
        bool _TreeNeedsRebuilding;
        
        /// <summary>
        /// Local variable used to keep track of the number of times the timer has ticked.
        /// </summary>
        private int Count;
        /// <summary>
        /// Default constructor for the class.
        /// </summary>
        public ServerExplorerWPF()
        {
            InitializeComponent();

            // In the designer the constructor stops after InitializeComponent, so no toolbar,
            // timer or IDE event hookup happens there.
            if (DesignMode)
                return;

            BuildToolbar();

            // Sets _Closing when the IDE main form closes; the refresh walks and error handlers
            // check that flag to stop early and to avoid showing dialogs during shutdown.
            IdeManager.Instance.FormClosing += Instance_FormClosing;
            // The timer starts here, but its Tick handler is only attached in OnLoad, so ticks
            // before the control is loaded do nothing in this class.
            Timer.Interval = TimeSpan.FromSeconds(5);
            Timer.Start();
            Loaded += OnLoad;
        }
        
        
        /// <summary>
        /// Based on connection status, this method returns a TimerMultiplier that is used to determine how often server information is retrieved.
        /// </summary>
        private int TimerMultiplier
        {
            // Read again on every tick by Instance_TimerTick, so a change in connection state
            // changes the refresh period from the next tick on.
            get 
            { 
                if (!JaldaLinContext.IsServerConnected)
                    return 6; // 30 seconds
                else
                    return 15; // 75 seconds
            }
        }

        /// <summary>
        /// Refreshes the Explorer
        /// </summary>
        /// <returns></returns>
        private async Task RefreshExplorer()
        {
            // With no current server the tree view is left as it is.
            if (JaldaLinContext.Client.Servers.Current == null)  
                return;
            
            await serverExplorerTree.RefreshView();
        }

        private async void serverExplorerTree_NodeMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The sender is the clicked node view model, not the tree; any other sender is
            // ignored.
            var node = sender as TreeViewNodeViewModel;
            if (node == null)
                return;

            try
            {
                // Selects the clicked node before running the command, which receives the tree as
                // its context control.
                serverExplorerTree.SelectedNode = node;

                // Reuses the toolbar's job manager command, so a double-click runs the same
                // command as that toolbar button.
                var jobToolBarButton = (IToolBarButton)_toolBarServerExplorer.CommandLinks["Server.Job Manager"]?.CommandCore;

                if (jobToolBarButton?.Command is CommandBaseWPF commandBase)
                {
                    commandBase.ContextControl = serverExplorerTree;
                }
                else if (jobToolBarButton?.Command == null)
                {
                    return;
                }
                
                // Async commands are awaited so their exceptions reach the catch below and are
                // shown in an error box.
                if (jobToolBarButton.Command.IsAsync)
                {
                    await jobToolBarButton.Command.RunPopupCommandAsync();
                }
                else
                {
                    jobToolBarButton.Command.RunPopupCommand();
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(this, ex);
            }
        }

        private void Instance_FormClosing(object sender, CancelEventArgs e)
        {
            // Only ever set to true; no code path sets it back to false.
            _Closing = true;
        }

        private async Task RefreshServerStatus(IList<TreeViewNodeViewModel> nodes)
        {
            // Null or empty lists end the recursion.
            if (nodes == null || !nodes.Any())
                return;
            
            try
            {
                // Create a copy of the nodes collection to avoid "Collection was modified" exceptions
                var nodesCopy = nodes.ToList();
                // Walks depth-first: a server node's status is set before its children are
                // visited, and the walk stops as soon as closing or termination is requested.
                foreach (var treeViewNodeViewModel in nodesCopy)
                {
                    if (_Closing || JaldaLinContext.TerminationRequested)
                        return;

                    // Only BaseNodeWPF nodes are visited; other view models and their children are
                    // skipped.
                    if (treeViewNodeViewModel is not BaseNodeWPF node)
                    {
                        continue;
                    }

                    if (node is ServerNodeWPF serverNode)
                    {
                        await SetServiceRunningStatus(serverNode);
                    }

                    // Children are copied for the same reason as the top-level list, and every
                    // level is descended into, not only server nodes.
                    var childNodes = node.TreeItems?.ToList();
                    if (childNodes != null && childNodes.Any())
                    {
                        // The recursive call has its own catch, so a failure in one subtree shows
                        // an error and the remaining siblings are still processed.
                        await RefreshServerStatus(childNodes);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors during shutdown are swallowed; otherwise the dialog is posted to the UI
                // thread, because the walk is started from SafeExecuteAsync, off the UI thread.
                if (!_Closing && !JaldaLinContext.TerminationRequested)
                {
                    await Dispatcher.InvokeAsync(() =>
                   {
                       InfoBoxWPF.ShowError(this, ex);
                   });
                }
            }
        }
        
        /// <summary>
        /// Refreshes the status of a specific server by name. The refresh runs in the background
        /// after the call returns.
        /// </summary>
        /// <param name="serverName">The name of the server to refresh.</param>
        public void RefreshServerStatus(string serverName)
        {
            // Ensure we're on the UI thread since this might be called from SourcePane or other components
            if (!Dispatcher.CheckAccess())
            {
                // Re-enters this method on the UI thread and returns; the second call then takes
                // the path below.
                Dispatcher.BeginInvoke(() => RefreshServerStatus(serverName));
                return;
            }

            // Fire and forget: the caller returns at once, and any exception is reported by
            // SafeExecuteAsync under this operation name.
            SafeExecuteAsync(async () =>
            {
                await PerformRefreshServerStatus(serverName);
            }, $"Server status refresh for {serverName}");
        }

        /// <summary>
        /// Performs the actual server status refresh logic.
        /// </summary>
        /// <param name="serverName">The name of the server to refresh.</param>
        private async Task PerformRefreshServerStatus(string serverName)
        {
            // An empty name or a tree with no items ends the search without any change.
            if (string.IsNullOrEmpty(serverName) || serverExplorerTree?.TreeItems == null)
                return;

            // Find the server node that matches the hostname
            var serverNodes = serverExplorerTree.TreeItems.OfType<BaseNodeWPF>();

            foreach (var node in serverNodes)
            {
                // Stops at the first top-level subtree that contains a match, so only one server
                // node is updated even if several share the URI.
                if (await TryUpdateServerNode(node, serverName))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Attempts to update a server node if it matches the specified hostname.
        /// </summary>
        /// <param name="node">The node to check and potentially update.</param>
        /// <param name="serverName">The server name to match against.</param>
        /// <returns>True if the node was found and updated; otherwise, false.</returns>
        private async Task<bool> TryUpdateServerNode(BaseNodeWPF node, string serverName)
        {
            // Check if this node is a server node with matching hostname
            if (node is ServerNodeWPF serverNode)
            {
                // Matches on the connection URI, ignoring case, so "SRV01" matches "srv01"; a node
                // with no connection gives null, which does not equal true.
                if (serverNode.Connection?.URI.Equals(serverName, StringComparison.OrdinalIgnoreCase) == true)
                {
                    await SetServiceRunningStatus(serverNode);
                    return true;
                }
            }

            // Recursively check child nodes if this wasn't a match
            if (node.TreeItems != null)
            {
                // The search is depth-first in tree order, and the children of a matching server
                // node are not searched.
                var childNodes = node.TreeItems.OfType<BaseNodeWPF>();
                
                foreach (var childNode in childNodes)
                {
                    if (await TryUpdateServerNode(childNode, serverName))
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }

        private async Task SetServiceRunningStatus(ServerNodeWPF serverNode)
        {
            // The checks below run in a fixed order: server down, in-process server, database,
            // vector database, login, connection, then the server's own monitoring reply. Most
            // failing checks set the node text, tooltip and status once and return.
            if (serverNode == null || _Closing || JaldaLinContext.TerminationRequested)
            {
                return;
            }


            // A server already known to be down is shown as stopped without being contacted.
            if (serverNode.IsServerDown())
            {
                await Dispatcher.InvokeAsync(
                    () => 
                        serverNode.SetTextAndToolTipText(
                            serverNode.Connection.ToString(),
                            Localizable.Messages.ServerIsNotConnected_PleaseConnectToAServer.Text,
                            ServerMonitoringStatus.ServiceStopped));
                return;
            }

            try
            {
                // Without a connection no transfer can be created, so the node is left unchanged.
                if (serverNode.Connection == null)
                    return;

                // Add a timeout to cancel the monitoring operation if it takes too long
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60));

                var proxy = JaldaLinContext.Client.Servers.CreateTransfer(serverNode.Connection.URI, serverNode.Connection.Timeout);
                // An in-process server only has its cluster name compared; its node text and
                // tooltip are not updated on this path.
                if (proxy is TransferLocalServerClient { IsInprocServer: true })
                {
                    var monitoringInformationInproc =
                        await Task.Run(() => proxy.GetServerInfo(), cts.Token);

                    // _TreeNeedsRebuilding only moves from false to true here and on the success
                    // path, so once a cluster change is seen, later comparisons are skipped.
                    if (!_TreeNeedsRebuilding)
                        _TreeNeedsRebuilding = ClusterNameChanged(serverNode, monitoringInformationInproc);  
                    
                    return;
                }
                    
                // The proxy takes its connected state from the node's connection, which the
                // connection check further down reads.
                proxy.IsConnected = serverNode.Connection.IsConnected;
                await ServerDbConfigureHelper.LoadIsDbConfiguredAsync();
                // A missing database configuration is reported before the vector database, login
                // and connection checks are made.
                if (!ServerDbConfigureHelper.IsDbConfigured)
                {
                    await Dispatcher.InvokeAsync(
                        () => 
                            serverNode.SetTextAndToolTipText(
                                serverNode.Connection.ToString(),
                                serverNode.Status.GetMessage(),
                                ServerMonitoringStatus.DbConnectionProblem));
                    return;
                }

                
                // Any failure inside the vector database query counts as not configured.
                var isVectorDbConfigured = await LoadIsVectorDbConfiguredAsync();

                if (!isVectorDbConfigured)
                {
                    // Without the "ModuleAiFlow" license an unconfigured vector database is not
                    // reported; the method returns without updating the node or querying the
                    // server.
                    var isAIFlowLicensed = JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleAiFlow");
                    if (!isAIFlowLicensed)
                        return;
                    
                    await Dispatcher.InvokeAsync(
                        () => 
                            serverNode.SetTextAndToolTipText(
                                serverNode.Connection.ToString(),
                                Localizable.Messages.TheServerCannotConnectToTheClusterVectorDatabase_PleaseUseConfigureServerMenuOptionToSupplyCredentialsForTheClusterVectorDatabase.Text,
                                ServerMonitoringStatus.VectorDbConnectionProblem));
                    return;
                }

                // Login is checked only after all configuration checks have passed.
                if (!JaldaLinContext.IsUserLoggedIn)
                {
                    await Dispatcher.InvokeAsync(
                        () => 
                            serverNode.SetTextAndToolTipText(
                                serverNode.Connection.ToString(),
                                Localizable.Messages.PleaseLoginToAccessServer.Text,
                                ServerMonitoringStatus.ServiceStopped));
                    return;
                }

                if (!proxy.IsConnected)
                {
                    await Dispatcher.InvokeAsync(
                        () => 
                            serverNode.SetTextAndToolTipText(
                                serverNode.Connection.ToString(),
                                Localizable.Strings.ServerIsDisconnected,
                                ServerMonitoringStatus.ServiceStopped));
                    return;
                }

                // Only now is the server asked for monitoring data; a cancellation surfaces as
                // OperationCanceledException, which marks the node as not reachable.
                var monitoringInformation = await Task.Run(() => proxy.GetServerInfo(), cts.Token);

                var info = monitoringInformation;
                // Any reply other than NotReachable counts as the server listening; a null reply counts
                // as not listening.
                await Dispatcher.InvokeAsync(() => serverNode.IsServerListening = info is { Status: not ServerMonitoringStatus.NotReachable });

                // A null reply has already marked the node as not listening; its text and tooltip
                // keep their previous values.
                if (info == null)
                {
                    return;
                }

                if (info.ErrorInfo != null)
                {
                    // For any error other than the plain not-connected message, the repository is
                    // checked first. If it is not configured, RepositoryIsConfigured has already
                    // set its own message and status, so this error is not shown.
                    if (info.ErrorInfo.Message != Localizable.Messages.ServerIsNotConnected_PleaseConnectToAServer.Text)
                    {
                        var repositoryIsConfigured = await RepositoryIsConfigured(info, serverNode);

                        if (!repositoryIsConfigured)
                            return;
                    }

                    // Show error message in tooltip instead of MessageBox
                    await Dispatcher.InvokeAsync(
                        () => 
                               serverNode.SetTextAndToolTipText(
                                serverNode.Text,
                                info.ErrorInfo.Message,
                                info.Status));
                    return;
                }

                // On the success path the alias reported by the server is stored on the connection
                // before the node text is rebuilt from it, and the tooltip comes from the node's
                // own status message.
                await Dispatcher.InvokeAsync(() => {
                    serverNode.Connection.ServerAlias = info.ServerName;

                    var toolTipText = serverNode.Status.GetMessage();

                    serverNode.SetTextAndToolTipText(
                        serverNode.Connection.ToString(),
                        toolTipText,
                        info.Status);
                    
                    // Unlike the in-process path, this cluster comparison runs on the UI thread.
                    if (!_TreeNeedsRebuilding)
                        _TreeNeedsRebuilding = ClusterNameChanged(serverNode, info);
                });
            }
            catch (OperationCanceledException)
            {
                // This is triggered by the CancellationTokenSource  
                await Dispatcher.InvokeAsync(() =>
                    serverNode.SetTextAndToolTipText(
                        serverNode.Text,
                        $"Server is not responding. Please try again momentarily",
                        ServerMonitoringStatus.NotReachable));
            }
            catch (Exception ex)
            {
                // During shutdown errors are dropped. Otherwise the message goes to the tooltip,
                // the node is flagged as not listening, and the status is set to
                // VectorDbConnectionProblem whatever the cause.
                if (_Closing || JaldaLinContext.TerminationRequested)
                    return;

                // Log error in the tooltip instead of showing a modal dialog
                await Dispatcher.InvokeAsync(() =>
                    {
                        serverNode.SetTextAndToolTipText(
                            serverNode.Text,
                            ex.Message,
                            ServerMonitoringStatus.VectorDbConnectionProblem);

                        serverNode.IsServerListening = false;
                    });
            }
        }

        private async  Task<bool> LoadIsVectorDbConfiguredAsync()
        {
            try
            {
                // A null client, server list or async server gives false, as does any exception
                // from the query.
                if (JaldaLinContext.Client?.Servers?.CurrentAsync != null)
                {
                    var result = await JaldaLinContext.Client.Servers.CurrentAsync.IsVectorDbConfiguredAsync();
                    return result;
                }
            }
            catch
            {
                return false;
            }

            return false;
            
        }

        private async Task<bool> RepositoryIsConfigured(ServerMonitoringInfo info, ServerNodeWPF serverNode)
        {
            try
            {
                // Null when the parent is not a cluster node;
                // GetRepositoryConfigurationErrorMessage accepts a null cluster.
                var clusterNode = serverNode.ParentNode as ClusterNodeWPF;
                // Use cancellation token with timeout for the repository check
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60));
                
                // The check runs against the client's current server, not against the node's own
                // connection, on a pool thread with a 60-second token.
                var (isConfigured, repositoryError) = await Task.Run(() => JaldaLinContext.Client.Servers.Current.IsRepositoryConfigured(), cts.Token);
                
                // An unconfigured repository sets the DbConnectionProblem status with a message
                // chosen from the cluster node's text.
                if (!isConfigured)
                {
                    var errorMsg = GetRepositoryConfigurationErrorMessage(clusterNode, repositoryError);
                    
                    await Dispatcher.InvokeAsync(() => serverNode.SetTextAndToolTipText(serverNode.Text, errorMsg,
                                ServerMonitoringStatus.DbConnectionProblem));
                    
                    return false; // Don't proceed to Vector DB check
                }
                
                return true; // Proceed to Vector DB check
            }
            catch (OperationCanceledException)
            {
                // A timeout is reported in the tooltip and counts as not configured.
                await Dispatcher.InvokeAsync(() =>
                    serverNode.SetTextAndToolTipText(
                        serverNode.Text,
                        "Repository check timed out",
                        ServerMonitoringStatus.DbConnectionProblem));
                return false;
            }
            catch (Exception ex)
            {
                // Any other failure also counts as not configured, with the exception message as
                // the tooltip.
                await Dispatcher.InvokeAsync(() =>
                    serverNode.SetTextAndToolTipText(serverNode.Text, ex?.Message,
                        ServerMonitoringStatus.DbConnectionProblem));
                return false;
            }
        }

        /// <summary>
        /// Example: parent key "Unknown" with reply "Alpha" gives true; parent "Alpha" with reply
        /// "Alpha" gives false; parent "Alpha" with a null or empty reply gives false; a node with
        /// no parent gives false.
        /// </summary>
        private static bool ClusterNameChanged(ServerNodeWPF serverNode, ServerMonitoringInfo info)
        {
            bool clusterNameChanged = false;

            // && binds tighter than ||, so there are two alternatives: a parent keyed "Unknown"
            // with any non-null name, or any parent whose Key differs from the name. The inner
            // check then rejects empty names.
            if (serverNode.ParentNode?.Key == "Unknown" && info.ClusterDisplayName != null ||
                serverNode.ParentNode != null && info.ClusterDisplayName != serverNode.ParentNode.Key)
            {
                if (!string.IsNullOrEmpty(info.ClusterDisplayName))
                {
                    clusterNameChanged = true;
                }
            }

            return clusterNameChanged;
        }

        private void SafeExecuteAsync(Func<Task> action, string operationName = "Operation")
        {
            // Runs the action on the thread pool without awaiting it, so the caller gets no task
            // and returns at once; an exception becomes an error box unless the app is closing.
            _ = Task.Run(async () =>
            {
                try
                {
                    await action();
                }
                catch (Exception ex)
                {
                    if (!_Closing && !JaldaLinContext.TerminationRequested)
                    {
                        await Dispatcher.InvokeAsync(() =>
                        {
                            InfoBoxWPF.ShowError(this, $"{operationName} failed: {ex.Message}");
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Controls what happens when the control object is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnLoad(object sender, EventArgs e)
        {
            // The tick and connectivity handlers are attached here rather than in the constructor.
            // An initial tree load and full status walk then run in the background.
            Timer.Tick += Instance_TimerTick;
            JaldaLinContext.Client.Servers.ServerConnectivityStateChanged += ServersOnServerConnectivityStateChanged;
            SafeExecuteAsync(async () =>
            {
                await RefreshExplorer();
                await RefreshServerStatus(serverExplorerTree.TreeItems);
            }, "Server explorer initialization");
        }


        private async void ServersOnServerConnectivityStateChanged(object sender, ServerConnectivityEventArgs e)
        {
            // A connectivity change only reloads the tree; node statuses are not queried again
            // here.
            await RefreshExplorer();
        }

        private void Instance_TimerTick(object sender, EventArgs e)
        {
            // Command enabled states are refreshed on every tick, before the full-refresh count is
            // checked.
            IdeManager.Instance.RefreshEnabledDisabled(_toolBarServerExplorer.CommandLinks);
            // Post-increment compares the old value. Starting from 0 with a multiplier of 6, the
            // check passes on the seventh tick (35 seconds at 5-second ticks), then Count is
            // reset. With 15 it passes on the sixteenth tick.
            if (Count++ >= TimerMultiplier)
            {
                SafeExecuteAsync(async () =>
                {
                    // The tree is rebuilt before the status walk so that the walk visits the new
                    // nodes.
                    await AsyncHelpers.Start(RefreshTree);
                    await RefreshServerStatus(serverExplorerTree.TreeItems);
                }, "Server status refresh");
                Count = 0;
            }
        }


        private async Task RefreshTree()
        {
            // The client's server list is reset before the tree view is reloaded.
            JaldaLinContext.Client.Servers.Reset();
            await serverExplorerTree.RefreshView();
        }


        /// <summary>
        /// This method builds the toolbar.
        /// </summary>
        private void BuildToolbar()
        {
            // Fills the explorer toolbar for the tree, then adds the server, top-node and cluster
            // popup menus to the IDE's shared menu collection.
            var factory = new ServerToolbarBuilder();
            factory.BuildBrowserToolBar(_toolBarServerExplorer, serverExplorerTree);

            ICollection<ISelmerelPopupMenu> popupMenus = IdeManager.Instance.BarManager.PopupMenus;
            popupMenus.Add(factory.BuildServerMenu());
            popupMenus.Add(factory.BuildTopNodeMenu());
            popupMenus.Add(factory.BuildClusterMenu());
        }
        
        protected override void LocalizeStrings()
        {
            // Base strings are localized first, then the tree's path separator and the toolbar
            // caption.
            base.LocalizeStrings();

            serverExplorerTree.PathSeparator  = Localizable.Controls.ServerExplorer_serverExplorerTree_PathSeparator;
            _toolBarServerExplorer.Text   = Localizable.Controls.ServerExplorer_toolBarServerExplorer_Text;
        }

        private delegate void RefreshServerDelegate(string hostName);
        internal static string GetRepositoryConfigurationErrorMessage(ClusterNodeWPF clusterNode, ErrorInfo? errorInfo)
        {
            // When the parent cluster shows the not-configured text, a fixed repository message is
            // returned. Otherwise the repository error is formatted into the connection-error
            // template, and a null error fills the placeholder with an empty string.
            if (clusterNode?.Text == Localizable.Messages.ClusterNotConfigured.Text)
                return Localizable.Messages.RepositoryNotConfigured.Text;
            
            var message = Localizable.Messages.ErrorConnectingToRepositoryP0.Text;;
            
            return string.Format(message, errorInfo?.Message);
        }
    }
}
