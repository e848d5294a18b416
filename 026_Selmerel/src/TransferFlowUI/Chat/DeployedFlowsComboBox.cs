/*
 * Fills a toolbar combo box with the AI agents that can be chosen for a deployed-agent chat, and
 * reloads it each time the dropdown opens. A load first checks that a server is reachable, then
 * skips itself if the last successful load was too recent or another load is running. It shows a
 * placeholder item while agent catalog artifacts and licensed default agents are fetched, then
 * replaces the list. Afterwards it reselects the agent that was selected before, matching by
 * deployment id and path. The UI is only changed through the application dispatcher, so the
 * fetching can run off the UI thread.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Chat
{
    public class DeployedFlowsComboBox : BaseToolbarComboBoxCommand
    {
        public DeployedFlowsComboBox(ICommand command)
            : base("Diagram", "ChangeProvider", "Change Provider", -1, command)
        {
            Width = 125;
            // Every opening of the dropdown asks for a reload, and LoadAgents decides whether one
            // actually happens.
            DropdownOpened += OnDropdownOpened;
            // Initial data load
            LoadAgents();
        }

        private async void OnDropdownOpened(object? sender, EventArgs e)
        {
            await LoadAgents();
        }

        /// <summary>
        /// _isLoading, guarded by _loadingLock, allows only one load at a time; _lastLoadTime and
        /// _refreshInterval set the throttle window.
        /// </summary>
        private bool _isLoading = false;
        private readonly object _loadingLock = new object();
        private DateTime _lastLoadTime = DateTime.MinValue;
        /// <summary>
        /// Stays null until the first load finishes, which makes the first window 1 second; after
        /// that it is fixed at 10 seconds.
        /// </summary>
        private TimeSpan? _refreshInterval = null; 
        private DeployedFlowItem? _selectionBeforeLoad;

        private async Task LoadAgents()
        {
            // A server found to be down empties the list and tells the user, and this happens
            // before the throttle check, so it is reported on every opening.
            if (IsServerDown())
            {
                Clear();
                InfoBoxWPF.Show("Server is disconnected. Please connect to a server.");
                return;
            }

            // Throttle refresh to avoid excessive reloading
            var timeSinceLastLoad = DateTime.UtcNow - _lastLoadTime;
            // _lastLoadTime starts at DateTime.MinValue, so the first call always passes. After a
            // successful load at time T, opening the dropdown before T plus 10 seconds returns
            // here without reloading. _lastLoadTime is set only after a fetch without exceptions,
            // so a failed load does not hold back the next attempt.
            if (timeSinceLastLoad <= (_refreshInterval ?? TimeSpan.FromSeconds(1)))
            {
                return;
            }

            // Prevent multiple simultaneous loads
            lock (_loadingLock)
            {
                if (_isLoading)
                    return;
                _isLoading = true;
            }

            try
            {
                // Show loading indicator on UI thread
                System.Windows.Application.Current?.Dispatcher.Invoke(() =>
                {
                    // The selection is captured before Clear, because Clear drops it and the
                    // placeholder would otherwise be the only item left to restore from.
                    _selectionBeforeLoad = SelectedItem as DeployedFlowItem;
                    Clear();
                    Add(new DeployedFlowItem() { ArtifactName = "Loading agents..." });
                });

                await FillWithDeployedFlows();
                _lastLoadTime = DateTime.UtcNow;
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
            finally
            {
                lock (_loadingLock)
                {
                    _isLoading = false;
                }
                // Reset refresh interval to normal after load
                _refreshInterval ??= TimeSpan.FromSeconds(10);
            }
        }

        protected override void FillItems()
        {
            System.Windows.Application.Current?.Dispatcher.Invoke(() =>
            {
                Clear();
            });
        }

        private async Task FillWithDeployedFlows()
        {
            System.Windows.Application.Current?.Dispatcher.Invoke(() =>
            {
                Clear();
            });

            // Catalog artifacts are read from the synchronous Current server, while default agents
            // come from CurrentAsync. If CurrentAsync is null, the method returns with the list
            // left empty.
            var artifacts = GetArtifacts();
            var proxy = JaldaLinContext.Client?.Servers?.CurrentAsync;
            if (proxy == null)
                return;
            
            Response<IEnumerable<DefaultAgentDTO>> responseDefaultAgents = await proxy.GetDefaultAgents();

            var newItems = new List<DeployedFlowItem>();

            // Catalog artifacts are offered only to clients that are not full clients. Default
            // agents are added for every client type.
            if (!JaldaLinContext.IsFullClient && artifacts != null)
            {
                newItems.AddRange(artifacts.Select(artifact => new DeployedFlowItem
                {
                    ArtifactName = artifact.Name,
                    DeploymentId = artifact.DeploymentId,
                    ArtifactPath = artifact.ArtifactPath
                }));
            }

            // Default agents are added only when the response has no error and a result, and
            // agents whose module is not licensed are filtered out.
            if (responseDefaultAgents != null && responseDefaultAgents.ErrorInfo == null && responseDefaultAgents.Result != null)
            {
                newItems.AddRange(responseDefaultAgents.Result
                    .Where(defaultAgent => IsAgentLicensed(defaultAgent.AgentName))
                    .Select(defaultAgent => new DeployedFlowItem
                    {
                        ArtifactName = defaultAgent.AgentName,
                        ArtifactPath = defaultAgent.AgentResourcePath,
                        TemplateType = AiTemplateType.DefaultAgent
                    }));
            }

            // Update UI on main thread
            System.Windows.Application.Current?.Dispatcher.Invoke(() =>
            {
                // Use the item that was selected before the list was cleared
                var previousSelectedItem = _selectionBeforeLoad;

                Clear();
                foreach (var item in newItems)
                {
                    Add(item);
                }

                // Restore selection if there was a previous selection
                RestoreSelection(previousSelectedItem, newItems);
            });
        }

        /// <summary>
        /// Matching uses DeployedFlowItem.Equals, so a renamed agent with the same deployment id
        /// and path stays selected. Example: a previous selection with id 5 and path "A" matches a
        /// new item with id 5 and path "A". If the placeholder, nothing or no match was selected,
        /// the first item is chosen, provided the list is not empty.
        /// </summary>
        private void RestoreSelection(DeployedFlowItem? previousSelectedItem, List<DeployedFlowItem> newItems)
        {
            if (previousSelectedItem == null || IsPlaceholderItem(previousSelectedItem))
            {
                // If no previous selection or placeholder was selected, select first item
                if (Items.Count > 0)
                    SelectedIndex = 0;
                return;
            }

            // Try to find matching item by comparing key properties
            var matchingItem = newItems.FirstOrDefault(item => 
                item.Equals(previousSelectedItem));

            if (matchingItem != null)
            {
                // Find the index of the matching item in the current items collection
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i] is DeployedFlowItem currentItem && currentItem.Equals(matchingItem))
                    {
                        SelectedIndex = i;
                        return;
                    }
                }
            }

            // If no matching item found, select first item as fallback
            if (Items.Count > 0)
                SelectedIndex = 0;
        }

        private bool IsPlaceholderItem(DeployedFlowItem item)
        {
            // The placeholder is recognized only by its display text, so this string must stay the
            // same as the one added in LoadAgents.
            return item.ArtifactName == "Loading agents...";
        }

        /// <summary>
        /// A server counts as reachable in two cases: a cloud deployment whose status is
        /// NotLicensedOrInactive, or a full client. Otherwise it is down when it has no server name
        /// or its status is Disconnected, Blocked or NotLicensedOrInactive. Any exception while
        /// reading this state also counts as down.
        /// </summary>
        private bool IsServerDown()
        {
            try
            {
                if (JaldaLinContext.IsCloudDeployment && JaldaLinContext.Client.Servers?.Current?.ServerInfo?.Status  == ServerMonitoringStatus.NotLicensedOrInactive)
                    return false;

                if (JaldaLinContext.IsFullClient)
                    return false;

                bool isDown = JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null;
                var status =  JaldaLinContext.Client.Servers?.Current?.ServerInfo?.Status;
                if(status != null)
                {
                    isDown = isDown || status == ServerMonitoringStatus.Disconnected ||  
                        status == ServerMonitoringStatus.Blocked || status == ServerMonitoringStatus.NotLicensedOrInactive;
                }
                return isDown;
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Two catalog queries are made, one for agent resources and one for agent templates. A
        /// null result counts as an empty list. Any exception yields an empty sequence, so a failed
        /// catalog read only hides these items.
        /// </summary>
        private IEnumerable<ResourceCatalogArtifact> GetArtifacts()
        {
            try
            {
                var proxy = JaldaLinContext.Client.Servers.Current;
                var getFlows = proxy.GetArtifacts(new CatalogArtifactFilter { ArtifactType = CatalogArtifactType.AiStudioAgentResource }, null)
                               ?? Array.Empty<ResourceCatalogArtifact>();

                var getTransferTasks = proxy.GetArtifacts(new CatalogArtifactFilter { ArtifactType = CatalogArtifactType.AgentTemplateResource }, null)
                                       ?? Array.Empty<ResourceCatalogArtifact>();

                return getFlows.Concat(getTransferTasks);
            }
            catch (Exception)
            {
            }

            return [];
        }

        private static bool IsAgentLicensed(string agentName)
        {
            // An agent with no entry in DefaultAgentToLicensedModule is always treated as
            // licensed. A mapped agent is licensed only if the current package licenses its
            // module.
            return !LicConstants.DefaultAgentToLicensedModule.TryGetValue(agentName, out var value) ||
                   JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed(value);
        }
    }

    public class DeployedFlowItem
    {
        public string ArtifactName { get; set; }
        public long DeploymentId { get; set; }
        public string ArtifactPath { get; set; } = null!;
        
        public AiTemplateType TemplateType { get; set; } = AiTemplateType.External;

        public override string ToString() => ArtifactName;
    
        /// <summary>
        /// Equality ignores ArtifactName and TemplateType. Default agents keep DeploymentId 0, so
        /// they are told apart by ArtifactPath alone. GetHashCode uses the same two fields, which
        /// keeps hashing consistent with Equals.
        /// </summary>
        public override bool Equals(object? obj)
        {
            return obj is DeployedFlowItem other && DeploymentId == other.DeploymentId && ArtifactPath == other.ArtifactPath;
        }
    
        public override int GetHashCode() => HashCode.Combine(DeploymentId, ArtifactPath);
    }
}
