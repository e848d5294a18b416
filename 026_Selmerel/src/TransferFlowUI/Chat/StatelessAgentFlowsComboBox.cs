/*
 * Toolbar combo box listing template agents deployed on the current server. FillItems starts a
 * background loop that reloads the list through FillWithDeployedFlows every five seconds while the
 * server is connected and ShowMessage is true. Fetching happens off the UI thread, and the list is
 * rebuilt inside the dispatcher, restoring the earlier selection when it is still present. A
 * failed load asks the user whether to keep being told, and the answer is stored in ShowMessage,
 * which also decides whether later loads run.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;
using System.Windows;
using System.Windows.Controls;
using Application = System.Windows.Application;

namespace Selmerel.TransferFlowUI.Chat
{
    public class StatelessAgentFlowsComboBox : BaseToolbarComboBoxCommand
    {
        private async Task FillWithDeployedFlows()
        {
            var server = JaldaLinContext.Client.Servers.Current;

            // With no current server or no logged-in user, the existing items are left untouched.
            if (server is null || !JaldaLinContext.IsUserLoggedIn) return;

            IEnumerable<ResourceCatalogArtifact> artifacts = server.GetArtifacts(new CatalogArtifactFilter { ArtifactType = CatalogArtifactType.TemplateAgent }, null);

            Application.Current?.Dispatcher.Invoke(() =>
            {
                // Captured before Clear, so the selection can be looked up again among the new
                // items.
                var currentSelection = SelectedItem;

                Clear();

                if (artifacts is not null)
                {
                    foreach (var artifact in artifacts)
                    {
                        Add(new DeployedFlowItem
                        {
                            DeploymentId = artifact.DeploymentId,
                            ArtifactPath = artifact.ArtifactPath,
                            TemplateType = AiTemplateType.Agent
                        });
                    }
                }

                // IndexOf returns -1 when the old item is not among the new ones, and
                // SelectedIndex is then not set.
                int indexToRestore = Items.IndexOf(currentSelection);
                if (indexToRestore >= 0)
                {
                    SelectedIndex = indexToRestore;
                }
            });
        }

        public bool ShowMessage { get; set; } = true;

        private void AddClientHelperAgents()
        {
            var helperAgents = GetHelperAgents();

            foreach (var helperAgent in helperAgents)
            {
                Add(new DeployedFlowItem
                {
                    ArtifactPath = helperAgent.Name,
                    TemplateType = AiTemplateType.HelperAgent,
                });
            }
        }

        private AiTemplate[] GetHelperAgents()
        {
            var dbInfo = SqliteDbProvider.CreateDbInfoWithFilePath(Selmerel.Core.Common.GetHelperAgentsFilePath());
            var sqliteHelperAgentProvider = new SqliteHelperAgentProvider(dbInfo);
            return sqliteHelperAgentProvider.GetHelperAgents();
        }

        protected override void FillItems()
        {
            Task.Run(async () =>
            {
                while (true)
                {
                    try
                    {
                        try
                        {
                            if (JaldaLinContext.IsServerConnected && ShowMessage)
                            {
                                await FillWithDeployedFlows();
                            }
                        }
                        catch (Exception e)
                        {
                            // A No answer sets ShowMessage to false. That stops further loads as
                            // well as further prompts, because the loop checks it before each
                            // load.
                            ShowMessage = InfoBoxWPF.ShowYesNo($"We encountered an error while loading the prompt agents: {e.Message}. Do you want to be notified about such errors in the future?") == System.Windows.MessageBoxResult.Yes;
                        }
                    }
                    finally
                    {
                        // The delay sits in finally so the five-second wait happens after success
                        // and failure alike, and the loop never ends.
                        await Task.Delay(5000);
                    }
                }
            });
        }

        public StatelessAgentFlowsComboBox(ICommand command) : base("Diagram", "ChangeProvider", "Change Provider", -1, command)
        {
        }
    }
}
